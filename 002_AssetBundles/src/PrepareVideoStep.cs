/*
 * A story step that needs no input, moves from start to done through Advance, and parses its ids
 * from the source text when built.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PrepareVideoStep : StoryStep3
{
	public enum StepState
	{
		start,
		done
	}

	public StepState CurrentState;

	public System.Collections.Generic.List<string> ExtractedIds = new System.Collections.Generic.List<string>();

	public override bool IsAtCheckpoint()
	{
		// StepIndex is cast to the state enum, so index 0 matches start and index 1 matches done.
		return this.CurrentState == (StepState)this.StepIndex;
	}

	public override string GetStateName()
	{
		return this.CurrentState.ToString();
	}

	public PrepareVideoStep(String source)
	{
		this.Kind = StepKind.prepareVideo;
		this.ExtractedIds = TextParsingUtils.SplitCommaValues(source, "id(", ')', true);
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override void Advance(int amount = 1)
	{
		if (!this.IsDone())
		{
			// Enum arithmetic: start (0) plus the default amount of 1 gives done (1).
			this.CurrentState += amount;
		}
	}

	public override bool IsDone()
	{
		return this.CurrentState == StepState.done;
	}
}
