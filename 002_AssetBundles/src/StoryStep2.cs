/*
 * A story step that moves the environment vertically and finishes after a single advance. The
 * constructor reads its settings from a command string made of optional tokens such as pos(...),
 * speed(...), next(...), sfx(...), sfxloop(...), mus(...) and wait(...). Any token that is absent
 * leaves its field at the default given in the declaration. The step never waits for input, so its
 * progress comes only from Advance moving State from startMove to done.
 */
using System;
using UnityEngine.Networking;
using UnityEngine;


public class StoryStep2: StoryStep3
{
    public MoveState State = MoveState.startMove;
    public enum MoveState 
    {
        startMove = 0,
        done = 1
    };
    public VerticalPosition PositionVertical;
    public TextSpeed MoveSpeed = TextSpeed.normal;
    public SpeakerKind Speaker;
    /// <summary>
    /// Stays at -1 when the command has no wait token.
    /// </summary>
    public float WaitTime = -1;
    public bool SfxLoop = false;
    public string MusicTrack = "";
    public string SfxName = "";
    public bool IsActive = false;
    public StoryStep2(string command)
    {
        Kind = StepKind.environmentMoveVertical;

        PositionVertical = StoryEnvironmentManager.StringToStoryEnvironmentPositionVertical(TextParsingUtils.ExtractTokenText(command,"pos(",')', true));
        // Each token is found with a plain substring test, so any occurrence of the word in the
        // command enters its branch.
        if (command.Contains("speed"))
        {
            MoveSpeed = StoryEnvironmentManager.StringToStoryEnvironmentMoveSpeed(TextParsingUtils.ExtractTokenText(command,"speed(",')', true));
        }
        if (command.Contains("next"))
        {
            string nextSpeaker = TextParsingUtils.ExtractTokenText(command,"next(",')', true);
            // A next value matching neither speaker name leaves Speaker at its default.
            if (nextSpeaker.Equals(SpeakerKind.player.ToString()))
            {
                Speaker = SpeakerKind.player;
            }
            else if (nextSpeaker.Equals(SpeakerKind.npc.ToString()))
            {
                Speaker = SpeakerKind.npc;
            }
        }
        // The substring test is also true for a command containing only sfxloop(...), while the
        // extraction searches specifically for "sfx(".
        if (command.Contains("sfx"))
        {
            SfxName = TextParsingUtils.ExtractTokenText(command,"sfx(",')',true);
        }
        if (command.Contains("sfxloop"))
        {
            SfxLoop = (1 == TextParsingUtils.ParseFirstIntToken(command,"sfxloop(",')',true));
        }
        if (command.Contains("mus"))
        {
            MusicTrack = TextParsingUtils.ExtractTokenText(command,"mus(",')',true);
        }
        if (command.Contains("wait"))
        {
            WaitTime = TextParsingUtils.ParseFirstFloatField(command,"wait(",')',true); 
        }
    }
        
    public override bool IsDone()
    {
        return (State == MoveState.done);
    }
        
    public override bool WaitsForInput()
    {
        return (false);
    }

    public override string GetStateName()
    {
        return State.ToString();
    }

    public override bool IsAtCheckpoint()
    {
        // Compares the numeric state with the inherited StepIndex, so startMove lines up with
        // index 0 and done with index 1.
        return ((int)State == StepIndex);
    }

    public override void Advance(int steps = 1)
    {
        // Once the step is done, further calls leave State unchanged.
        if (!IsDone())
            State += steps;
    }
}
