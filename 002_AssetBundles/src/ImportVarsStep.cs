/*
 * A step of kind importVars whose constructor parses variable names out of its source text into
 * VarNames; it never waits for input and goes from start to done in one Advance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImportVarsStep : StoryStep3
{
	public enum ImportState
	{
		start = 0,
		done = 1
	}

	public ImportState State;

	public List<string> VarNames = new List<string>();

	public ImportVarsStep(string source)
	{
		Kind = StepKind.importVars;
		VarNames = TextParsingUtils.SplitCommaValues(source, "name(", ')', true);
	}

	public override bool IsDone()
	{
		return State == ImportState.done;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override string GetStateName()
	{
		return State.ToString();
	}

	public override bool IsAtCheckpoint()
	{
		return (int)State == StepIndex;
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			State += steps;
		}
	}
}
