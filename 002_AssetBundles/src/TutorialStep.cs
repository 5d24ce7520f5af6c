/*
 * Represents a tutorial step built from a definition string, whose progress is one StepState value
 * moved forward by Advance until it reaches done. The StoryStep3 queries for done, waiting for
 * input, checkpoint and state name all read that single field.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using TMPro;

public class TutorialStep : StoryStep3
{
	public TutorialStep.StepState state;

	public string stepId;

	public string title2;

	public string action2;

	public override bool IsAtCheckpoint()
	{
		// Compares the state's ordinal with StepIndex, e.g. waitForInput (2) matches a StepIndex
		// of 2.
		return (int)this.state == this.StepIndex;
	}

	public TutorialStep(string definition)
	{
		this.Kind = StoryStep3.StepKind.giveItem;
		// The id is always extracted; title and action are only read when their word appears in
		// the definition.
		this.stepId = TextParsingUtils.ExtractTokenText(definition, "id(", ')', true);
		if (definition.Contains("title"))
		{
			this.title2 = TextParsingUtils.ExtractTokenText(definition, "title(", ')', true);
		}
		if (definition.Contains("action"))
		{
			this.action2 = TextParsingUtils.ExtractTokenText(definition, "action(", ')', true);
		}
	}

	public override bool IsDone()
	{
		return this.state == TutorialStep.StepState.done;
	}

	public override string GetStateName()
	{
		return this.state.ToString();
	}

	public override bool WaitsForInput()
	{
		return this.state == TutorialStep.StepState.waitForInput;
	}

	public override void Advance(int steps = 1)
	{
		if (!this.IsDone())
		{
			// Adds to the enum's underlying int, so state moves in declaration order, e.g.
			// showNote (1) advanced by 2 becomes executeItemCollected (3).
			this.state += steps;
		}
	}

	public enum StepState
	{
		show,
		showNote,
		waitForInput,
		executeItemCollected,
		hide,
		done
	}
}
