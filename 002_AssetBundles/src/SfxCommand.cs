/*
 * Story step that plays a sound effect, built from a parameter string such as "id(x) time(1.5)
 * loop(1)", and moving from start to done.
 */
using System;

public class SfxCommand : StoryStep3
{
	public SfxCommand(string Parameters)
	{
		Kind = StepKind.playSfx;
		Id2 = TextParsingUtils.ExtractTokenText(Parameters, "id(", ')', true);

		// Each optional field is parsed only if its keyword appears; unparsed Time and Delay stay
		// -1, and Looping is true only for loop(1).
		if (Parameters.Contains("time")) Time = TextParsingUtils.ParseFirstFloatField(Parameters, "time(", ')', true);
		if (Parameters.Contains("delay")) Delay = TextParsingUtils.ParseFirstFloatField(Parameters, "delay(", ')', true);
		if (Parameters.Contains("loop")) Looping = TextParsingUtils.ParseFirstIntToken(Parameters, "loop(", ')', true) == 1;
	}
	public enum CommandState { start, done };
	public bool Looping;
	public CommandState State = CommandState.start;
	public string Id2 = "";
	public float Time = -1f;
	public float Delay = -1f;
	public override void Advance(int count = 1)
	{
		if (!IsDone())  State += count;
	}
	public override bool IsAtCheckpoint() { return (int)State == StepIndex; }
	public override string GetStateName() { return State + ""; ; }
	public override bool WaitsForInput() { return false; ; }
	public override bool IsDone() { return State == CommandState.done; }
}
