/*
 * Parses one script line into a story step that reads key names from get(, set(, getany( and
 * getall( tokens. It then moves through a two-value state, start then done, and never waits for
 * input.
 */
using System.Collections.Generic;

public class AvatarQueryCommand : StoryStep3
{
	public enum AvatarQueryState
	{
		start,
		done
	}

	public AvatarQueryState State;

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			// Adds the step count to the enum's integer value, so one step takes start to done;
			// once done, further calls change nothing.
			State = (AvatarQueryState)((int)State + steps);
		}
	}

	public override bool IsAtCheckpoint()
	{
		// A checkpoint is reached when the state's ordinal equals StepIndex, so StepIndex 0
		// matches start and 1 matches done.
		return (int)State == StepIndex;
	}

	public string TargetKey = "";

	public List<string> AnyKeys = new List<string>();

	public List<string> AllKeys = new List<string>();

	public string SetKey = "";

	public AvatarQueryCommand(string line)
	{
		Kind = StepKind.hasAvatarComponent;
		if (line.Contains("get("))
		{
			TargetKey = TextParsingUtils.ExtractTokenText(line, "get(", ')', true);
		}
		// Unlike the other tokens, set( is read without a Contains check, so when it is absent the
		// value is whatever ExtractTokenText returns.
		SetKey = TextParsingUtils.ExtractTokenText(line, "set(", ')', true);
		if (line.Contains("getany("))
		{
			AnyKeys = TextParsingUtils.SplitCommaValues(line, "getany(", ')', true);
		}
		if (line.Contains("getall("))
		{
			AllKeys = TextParsingUtils.SplitCommaValues(line, "getall(", ')', true);
		}
	}

	public override string GetStateName()
	{
		return State.ToString();
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override bool IsDone()
	{
		return State == AvatarQueryState.done;
	}
}
