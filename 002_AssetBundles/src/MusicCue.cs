/*
 * Builds a music step from a text definition, reading a track id, a loop flag and an optional
 * duration, and tracks playback as a start/done state.
 */
using UnityEngine;
using System;
using TMPro;
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;

public class MusicCue : StoryStep3 {
	public Boolean IsLooping;
  public PlaybackState State;
  public enum PlaybackState {
    start,
    done,
  }

  public override bool IsDone() { return State == PlaybackState.done; }
  public override bool IsAtCheckpoint() { return (Int32)State == StepIndex; }
  public override bool WaitsForInput() { return false; }

  public string Id3 = "";
  public float Duration = -1f;
  public MusicCue(string definition) : base() {
    Kind = StepKind.playMusic;
    Id3 = TextParsingUtils.ExtractTokenText(definition, "id(", ')', true);
    // Looping is on only when the first integer inside loop( ) is 1.
    IsLooping = TextParsingUtils.ParseFirstIntToken(definition, "loop(", ')', true) == 1;
    // Duration stays -1 unless the text contains "time" anywhere.
    if (definition.Contains("time")) {
      Duration = TextParsingUtils.ParseFirstFloatField(definition, "time(", ')', true);
    }
  }
  public override string GetStateName() { return State.ToString(); }
  /// <summary>
  /// Adds steps to the state's ordinal, so one step moves start to done; once done, calls change
  /// nothing.
  /// </summary>
  public override void Advance(Int32 steps = 1) { if (!IsDone()) { State += steps; } }
}
