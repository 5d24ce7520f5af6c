/*
 * A two-state story step configured from a definition string: the constructor reads an optional
 * index(...) integer and set(...) text, and Advance moves the state from start toward done, with
 * no further change once done.
 */
using System;

public class IndexedSetStep : StoryStep3
{
	public enum ProgressState
	{
		start = 0,
		done = 1
	}

	public ProgressState CurrentState;

	public int Index = -1;

	public string SetValue = "";

	public IndexedSetStep(string definition)
	{
		base.Kind = StepKind.isBitSet;
		if (definition.Contains("index"))
		{
			Index = TextParsingUtils.ParseFirstIntToken(definition, "index(", ')', true);
		}
		if (definition.Contains("set"))
		{
			SetValue = TextParsingUtils.ExtractTokenText(definition, "set(", ')', true);
		}
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override string GetStateName()
	{
		return CurrentState.ToString();
	}

	public override bool IsAtCheckpoint()
	{
		// Compares the state's numeric value, 0 for start or 1 for done, against StepIndex.
		return (int)CurrentState == StepIndex;
	}

	public override bool IsDone()
	{
		return CurrentState == ProgressState.done;
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			CurrentState = (ProgressState)((int)CurrentState + steps);
		}
	}
}
