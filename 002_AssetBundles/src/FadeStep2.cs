/*
 * Builds an environment fade step from a data string. Optional time, sfx, sfxloop, mus and fade or
 * color tokens fill fields that otherwise keep their defaults of one second, empty audio, no loop
 * and black. Like other story steps, it needs no input and advances from fadeIn to done.
 */
using System;
using System.Collections.Generic;

public class FadeStep2 : global::StoryStep3
{
	public global::FadeStep2.FadeStepState State;

	public float FadeTime = 1f;

	public string Music = "";

	public string Sfx = "";

	public bool IsInstant;

	public bool SfxLoop;

	public string FadeColor = "black";

	public override void Advance(int steps = 1)
	{
		if (!this.IsDone())
		{
			this.State = (global::FadeStep2.FadeStepState)((int)this.State + steps);
		}
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public FadeStep2(string data)
	{
		this.Kind = global::StoryStep3.StepKind.environmentFadeSrc;
		// Each token is looked up with Contains before parsing, so a missing token leaves its
		// field at the default.
		if (data.Contains("time"))
		{
			this.FadeTime = global::TextParsingUtils.ParseFirstFloatField(data, "time(", ')', true);
		}
		if (data.Contains("sfx"))
		{
			this.Sfx = global::TextParsingUtils.ExtractTokenText(data, "sfx(", ')', true);
		}
		if (data.Contains("sfxloop"))
		{
			// Looping is on only when the parsed integer is exactly 1, so "sfxloop(0)" and
			// "sfxloop(2)" both leave it off.
			this.SfxLoop = global::TextParsingUtils.ParseFirstIntToken(data, "sfxloop(", ')', true) == 1;
		}
		if (data.Contains("mus"))
		{
			this.Music = global::TextParsingUtils.ExtractTokenText(data, "mus(", ')', true);
		}
		// Color is read only when "fade" does not appear, so a fade token wins over a color token.
		// Only the first entry of the split list becomes FadeColor.
		if (data.Contains("fade"))
		{
			List<string> fadeArgs = global::TextParsingUtils.SplitCommaValues(data, "fade(", ')', true);
			if (fadeArgs.Count > 0)
			{
				this.FadeColor = fadeArgs[0];
				return;
			}
		}
		else if (data.Contains("color"))
		{
			List<string> colorArgs = global::TextParsingUtils.SplitCommaValues(data, "color(", ')', true);
			if (colorArgs.Count > 0)
			{
				this.FadeColor = colorArgs[0];
				return;
			}
		}
		else
		{
			this.FadeColor = "black";
		}
	}

	public override bool IsAtCheckpoint()
	{
		return (int)this.State == this.StepIndex;
	}

	public override bool IsDone()
	{
		return this.State == global::FadeStep2.FadeStepState.done;
	}

	public override string GetStateName()
	{
		return this.State.ToString();
	}

	public enum FadeStepState
	{
		fadeIn,
		done
	}
}
