/// <summary>
/// A chapter-start story step whose Id8 comes from the first integer in the data string's "id(...)"
/// token. It needs no input. Advance adds steps to the state ordinal unless it is already done. It
/// is at a checkpoint when the state ordinal equals StepIndex.
/// </summary>
public class ChapterStep2 : global::StoryStep3
{
	public int Id8;

	public global::ChapterStep2.ChapterStepState State;

	public override string GetStateName()
	{
		return this.State.ToString();
	}

	public override bool IsAtCheckpoint()
	{
		return (int)this.State == this.StepIndex;
	}

	public override bool IsDone()
	{
		return this.State == global::ChapterStep2.ChapterStepState.done;
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public ChapterStep2(string data)
	{
		this.Kind = global::StoryStep3.StepKind.chapterStart;
		this.Id8 = global::TextParsingUtils.ParseFirstIntToken(data, "id(", ')', true);
	}

	public override void Advance(int steps = 1)
	{
		if (!this.IsDone())
		{
			this.State = (global::ChapterStep2.ChapterStepState)((int)this.State + steps);
		}
	}

	public enum ChapterStepState
	{
		start,
		done
	}
}
