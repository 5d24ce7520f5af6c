/*
 * A story step that reads, from a definition string, lists of avatar part names to hide in six
 * categories and moves from start to done. The constructor takes the comma-separated values
 * written inside "clothes(", "hair(", "face(", "trinket(", "body(" and "overlay(" up to the
 * closing ')'. When NoneIndex is zero or more, it passes each list through CutAndAppendSuffix with
 * an empty suffix or "+N". Advance, IsDone and IsAtCheckpoint all work on the integer value of
 * CurrentAvatarState.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarHideStep : StoryStep3
{
    public AvatarState CurrentAvatarState;

    public override string GetStateName()
    {
        return this.CurrentAvatarState.ToString();
    }

    public override bool IsDone()
    {
        return this.CurrentAvatarState == AvatarState.done;
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    public override bool IsAtCheckpoint()
    {
        // start is 0 and done is 1, so this is true at start only when StepIndex is 0, and at done
        // only when StepIndex is 1.
        return (int)this.CurrentAvatarState == base.StepIndex;
    }

    public override void Advance(int steps = 1)
    {
        if (!this.IsDone())
        {
            // Adds steps to the enum's integer, so a single step from start (0) gives done (1).
            // Once the state is done, further calls change nothing.
            this.CurrentAvatarState = (AvatarState)((int)this.CurrentAvatarState + steps);
        }
    }

    public List<string> Clothes = new List<string>();

    public List<string> Hair = new List<string>();

    public List<string> Body = new List<string>();

    public List<string> Face = new List<string>();

    public List<string> Trinkets = new List<string>();

    public List<string> Overlays = new List<string>();

    public AvatarHideStep(string definition)
    {
        base.Kind = StepKind.hideAvatarComponent;
        this.Clothes = TextParsingUtils.SplitCommaValues(definition, "clothes(", ')', true);
        this.Hair = TextParsingUtils.SplitCommaValues(definition, "hair(", ')', true);
        this.Face = TextParsingUtils.SplitCommaValues(definition, "face(", ')', true);
        // The key here is the singular "trinket(", while the field name is plural.
        this.Trinkets = TextParsingUtils.SplitCommaValues(definition, "trinket(", ')', true);
        this.Body = TextParsingUtils.SplitCommaValues(definition, "body(", ')', true);
        this.Overlays = TextParsingUtils.SplitCommaValues(definition, "overlay(", ')', true);
        if (NoneIndex >= 0)
        {
            string to = "";
            // For example, NoneIndex 0 leaves the suffix empty, and NoneIndex 3 makes it "+3".
            if (NoneIndex > 0)
            {
                to = "+" + NoneIndex;
            }
            this.Clothes = TextParsingUtils.CutAndAppendSuffix(this.Clothes, to);
            this.Hair = TextParsingUtils.CutAndAppendSuffix(this.Hair, to);
            this.Trinkets = TextParsingUtils.CutAndAppendSuffix(this.Trinkets, to);
            this.Body = TextParsingUtils.CutAndAppendSuffix(this.Body, to);
            this.Overlays = TextParsingUtils.CutAndAppendSuffix(this.Overlays, to);
            this.Face = TextParsingUtils.CutAndAppendSuffix(this.Face, to);
        }
    }

    public enum AvatarState
    {
        start,
        done
    }
}
