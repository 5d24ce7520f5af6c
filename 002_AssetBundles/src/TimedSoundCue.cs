/*
 * Parses an ambient-play story step from a definition string, reading a cue id and an optional
 * duration. It never waits for input and finishes once its state reaches done.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;

public class TimedSoundCue : StoryStep3
{
    public override bool WaitsForInput()
    {
        return false;
    }
    public PlayState State;
    public string CueId = "";
    public float Duration = -1f;

    public TimedSoundCue(string definition)
    {
        Kind = StoryStep3.StepKind.playAmbient;
        CueId = TextParsingUtils.ExtractTokenText(definition, "id(", ')', true);
        if (definition.Contains("time"))
        {
            // If the definition lacks "time", Duration keeps its -1 default.
            Duration = TextParsingUtils.ParseFirstFloatField(definition, "time(", ')', true);
        }
    }

    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            // Adds steps to the enum's integer value; from start (0), Advance(1) reaches done (1).
            State = (PlayState)((int)State + steps);
        }
    }

    public override string GetStateName()
    {
        return State.ToString();
    }

    public override bool IsDone()
    {
        return State == PlayState.done;
    }

    public override bool IsAtCheckpoint()
    {
        // Compares the state's integer position with StepIndex.
        return (int)State == StepIndex;
    }

    public enum PlayState
    {
        start,
        done
    }
}
