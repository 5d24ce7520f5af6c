/*
 * A story step that reads a fade duration from a time(...) section and a target volume from a
 * volume(...) section of its definition. When a section is absent, the defaults of 2 and 1 are
 * kept. The step reaches done after a single Advance.
 */
using System;

public class FadeMusicAction : StoryStep3
{
	public override bool WaitsForInput()
	{
		return false;
	}

	public FadeMusicAction(string definition)
	{
		this.Kind = StoryStep3.StepKind.fadeMusic;
		if (definition.Contains("time"))
		{
			this.FadeTime = TextParsingUtils.ParseFirstFloatField(definition, "time(", ')', true);
		}
		if (definition.Contains("volume"))
		{
			this.TargetVolume = TextParsingUtils.ParseFirstFloatField(definition, "volume(", ')', true);
		}
	}

	public override void Advance(int steps = 1)
	{
		if (!this.IsDone())
		{
			// There are only two states, so one Advance(1) moves start (0) to done (1), and any
			// later calls are ignored.
			this.State = (FadeMusicAction.FadeState)((int)this.State + steps);
		}
	}

	public override string GetStateName()
	{
		return this.State.ToString();
	}

	public override bool IsDone()
	{
		return this.State == FadeMusicAction.FadeState.done;
	}

	public override bool IsAtCheckpoint()
	{
		return (int)this.State == StepIndex;
	}

	public float FadeTime = 2f;

	public float TargetVolume = 1f;

	public FadeMusicAction.FadeState State;

	public enum FadeState
	{
		start,
		done
	}
}
