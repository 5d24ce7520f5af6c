/*
 * Builds an avatar setup step from a definition string by pulling out clothes, hair, trinket and
 * overlay lists plus an environment name, then moves through start, avatarConfig and done without
 * waiting for input. When the shared StoryStep3.NoneIndex is zero or more, every list is passed
 * through CutAndAppendSuffix with a suffix derived from it. Checkpoints are matched by comparing
 * the state's ordinal to StepIndex.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class AvatarSetupAction : StoryStep3
{
    public AvatarSetupAction.AvatarSetupState State;
    public override bool IsAtCheckpoint()
    {
        // The enum ordinal doubles as the step position, so start is 0, avatarConfig 1 and done 2;
        // reordering the enum changes which StepIndex matches.
        return (int)this.State == this.StepIndex;
    }
    public override string GetStateName()
    {
        return this.State.ToString();
    }
    public override bool WaitsForInput()
    {
        return false;
    }
    public string EnvironmentName = "";
    public List<string> Clothes = new List<string>();
    public List<string> Hair = new List<string>();
    public List<string> Trinkets = new List<string>();
    public List<string> Overlays = new List<string>();
    public AvatarSetupAction(string definition)
    {
        this.Kind = StoryStep3.StepKind.avatarSetup;
        // Each section is optional; a missing one leaves its list empty or the environment name
        // empty. The presence test uses the bare word, while extraction looks for the word
        // followed by an opening parenthesis.
        if (definition.Contains("clothes"))
        {
            this.Clothes = TextParsingUtils.SplitCommaValues(definition, "clothes(", ')', true);
        }
        if (definition.Contains("hair"))
        {
            this.Hair = TextParsingUtils.SplitCommaValues(definition, "hair(", ')', true);
        }
        if (definition.Contains("trinket"))
        {
            this.Trinkets = TextParsingUtils.SplitCommaValues(definition, "trinket(", ')', true);
        }
        if (definition.Contains("overlay"))
        {
            this.Overlays = TextParsingUtils.SplitCommaValues(definition, "overlay(", ')', true);
        }
        if (definition.Contains("env"))
        {
            this.EnvironmentName = TextParsingUtils.ExtractTokenText(definition, "env(", ')', true);
        }
        if (StoryStep3.NoneIndex >= 0)
        {
            string text = "";
            // A NoneIndex of 0 gives an empty suffix, while for example 3 gives "+3".
            if (StoryStep3.NoneIndex > 0)
            {
                text = "+" + StoryStep3.NoneIndex.ToString();
            }
            this.Clothes = TextParsingUtils.CutAndAppendSuffix(this.Clothes, text);
            this.Hair = TextParsingUtils.CutAndAppendSuffix(this.Hair, text);
            this.Trinkets = TextParsingUtils.CutAndAppendSuffix(this.Trinkets, text);
            this.Overlays = TextParsingUtils.CutAndAppendSuffix(this.Overlays, text);
        }
    }
    public override bool IsDone()
    {
        return this.State == AvatarSetupAction.AvatarSetupState.done;
    }
    public override void Advance(int steps = 1)
    {
        if (!this.IsDone())
        {
            this.State = (AvatarSetupAction.AvatarSetupState)((int)this.State + steps);
        }
    }

    public enum AvatarSetupState
    {
        start,
        avatarConfig,
        done
    }
}
