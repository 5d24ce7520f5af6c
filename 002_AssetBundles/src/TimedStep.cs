/*
 * A story step that reads its id and an optional time limit from its source text, keeping
 * TimeLimit at 0 when "time" is absent. It moves from start to done without waiting for input.
 */
using System;
using UnityEngine;

public class TimedStep : StoryStep3
{
	public TimedStep.StepState State;

	public float TimeLimit;

	public string StepId = "";

	public enum StepState
	{
		start,
		done
	}

	public TimedStep(string source)
	{
		this.Kind = StoryStep3.StepKind.invokeAvatarExtension;
		this.StepId = TextParsingUtils.ExtractTokenText(source, "id(", ')', true);
		if (source.Contains("time"))
		{
			this.TimeLimit = TextParsingUtils.ParseFirstFloatField(source, "time(", ')', true);
		}
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override string GetStateName()
	{
		return this.State.ToString();
	}

	public override bool IsDone()
	{
		return this.State == TimedStep.StepState.done;
	}

	public override bool IsAtCheckpoint()
	{
		// Compares the state's integer value, 0 for start and 1 for done, with StepIndex.
		return (int)this.State == this.StepIndex;
	}

	public override void Advance(int steps = 1)
	{
		if (this.IsDone())
		{
			return;
		}
		this.State += steps;
	}
}
