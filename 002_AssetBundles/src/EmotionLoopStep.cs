/*
 * Builds an emotion loop step from one script line by reading emotion names, timings, an id and
 * flags from their bracketed groups, then tracks progress through two states, start and done.
 * Advance moves the state forward, and the overrides report that state without ever waiting for
 * input.
 */
using System.Collections.Generic;

public class EmotionLoopStep : StoryStep3
{
	public enum LoopState
	{
		start,
		done
	}

	public List<EmotionType> Emotions = new List<EmotionType>();

	public List<float> Timings = new List<float>();

	public string StepId = "";

	public List<string> Flags = new List<string>();

	public LoopState CurrentState;

	public override bool IsAtCheckpoint()
	{
		// Start has the value 0 and done has the value 1, so this is true only when that number
		// equals the inherited StepIndex.
		return (int)CurrentState == StepIndex;
	}

	public override string GetStateName()
	{
		return CurrentState.ToString();
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			CurrentState += steps;
		}
	}

	public override bool IsDone()
	{
		return CurrentState == LoopState.done;
	}

	public EmotionLoopStep(string line)
	{
		Kind = StoryStep3.StepKind.emotionLoopStart;
		List<string> list = new List<string>();
		if (line.Contains("emotion("))
		{
			list = TextParsingUtils.SplitCommaValues(line, "emotion(", ')', true);
		}
		else if (line.Contains("emotions("))
		{
			list = TextParsingUtils.SplitCommaValues(line, "emotions(", ')', true);
		}
		for (int i = 0; i < list.Count; i++)
		{
			Emotions.Add(AssetAvatarComponent.ParseEnumValue13(list[i]));
		}
		if (line.Contains("time"))
		{
			Timings = TextParsingUtils.ParseFloatsFromCommas(line, "time(", ')', true);
		}
		// A count mismatch only raises a notice, and the step is still built with both lists as
		// parsed.
		if (Emotions.Count != Timings.Count)
		{
			AppUtilities.DiscardNoticeJ("StoryStepEmotionLoopStart(): emotionList.Count != timingList.Count.");
		}
		if (line.Contains("id"))
		{
			StepId = TextParsingUtils.ExtractTokenText(line, "id(", ')', true);
		}
		if (line.Contains("flags("))
		{
			Flags = TextParsingUtils.SplitCommaValues(line, "flags(", ')', true);
		}
	}
}
