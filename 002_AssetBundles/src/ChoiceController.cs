/*
 * Presents story choices as a step whose progress is tracked by PresentationState. The constructor
 * turns each choice's text into localized entries. Advance moves the state forward in enum order,
 * and the other overrides report waiting, completion and checkpoint status from that state.
 */
using System.Collections.Generic;
using Ink.Runtime;

public class ChoiceController : StoryStep3
{
	/// <summary>
	/// Advance adds to the ordinal, so member order sets the sequence.
	/// </summary>
	public enum PresentationState
	{
		show,
		showChoice,
		waitForInput,
		executeChoice,
		fadeIn,
		fadeOut,
		hide,
		done
	}

	public StoryStepChoice Snapshot;
	public PresentationState State = PresentationState.show;

	public override bool IsDone()
	{
		return State == PresentationState.done;
	}

	/// <summary>
	/// Stays -1 until OnUpdate supplies an index.
	/// </summary>
	private int currentStepIndex = -1;

	public override void OnUpdate(int index)
	{
		currentStepIndex = index;
	}

	public List<LocalizedTextTable> Choices = new List<LocalizedTextTable>();

	public ChoiceController(List<Choice> choices)
	{
		Kind = StepKind.choiceExtendedOneToMany;
		Choices = new List<LocalizedTextTable>();
		for (var i = 0; i < choices.Count; i++)
		{
			var e = new LocalizedTextTable();
			e.CurrentChoice = choices[i];
			e.Entries = TextParsingUtils.ParseLocalizedEntries(choices[i].text, false);
			e.TrimBeforeColon();
			Choices.Add(e);
		}
	}

	public override bool WaitsForInput()
	{
		return State == PresentationState.waitForInput;
	}

	public override int GetStepIndex()
	{
		return currentStepIndex;
	}

	public override string GetStateName()
	{
		return State.ToString();
	}

	public override void Advance(int steps = 1)
	{
		// For example, from show, Advance(2) gives waitForInput.
		if (!IsDone()) State = State + steps;
	}

	public override bool IsAtCheckpoint()
	{
		// Compares the state's ordinal with StepIndex; waitForInput is 2.
		return (int)State == StepIndex;
	}
}
