/*
 * Builds a story step that does not wait for input from a definition string. It pulls an id, a
 * token and a comma-separated list of bit indices out of the id(...), token(...) and isbitset(...)
 * sections. Any missing section leaves the empty default in place. After construction the step
 * moves through four states, from start to done, as Advance is called.
 */
using System;
using System.Collections.Generic;

public class BackendWaitAction : StoryStep3
{
	public BackendWaitAction(string definition)
	{
		this.Kind = StoryStep3.StepKind.achievementUnlock;
		// Contains is a plain substring test. The extraction itself looks for the key with its
		// opening parenthesis and reads up to the closing ')'.
		if (definition.Contains("id"))
		{
			this.TargetId = TextParsingUtils.ExtractTokenText(definition, "id(", ')', true);
		}
		if (definition.Contains("token"))
		{
			this.Token = TextParsingUtils.ExtractTokenText(definition, "token(", ')', true);
		}
		if (definition.Contains("isbitset"))
		{
			this.BitIndices = TextParsingUtils.ParseIntsFromCommas(definition, "isbitset(", ')', true);
		}
	}

	public override void Advance(int steps = 1)
	{
		if (!this.IsDone())
		{
			// Adds steps to the state's ordinal. For example, from start (0), Advance(2) gives
			// waitingForBackend (2). Once the state is done (3), the IsDone guard stops any
			// further change.
			this.State = (BackendWaitAction.BackendWaitState)((int)this.State + steps);
		}
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override bool IsAtCheckpoint()
	{
		return (int)this.State == StepIndex;
	}

	public override bool IsDone()
	{
		return this.State == BackendWaitAction.BackendWaitState.done;
	}

	public override string GetStateName()
	{
		return this.State.ToString();
	}

	public String TargetId = "";

	public List<int> BitIndices = new List<int>();

	public String Token = "";

	public BackendWaitAction.BackendWaitState State;

	public enum BackendWaitState
	{
		start,
		delay,
		waitingForBackend,
		done
	}
}
