/// <summary>
/// Story step built from one script line. It reads an id( token and, when their keywords appear,
/// title(, action( and fullscreen( tokens; only fullscreen(1) sets IsFullscreen. Its state runs
/// show, waitForInput, executeItemShown, hide, done, and Advance adds its step count until done is
/// reached. It waits for input only in waitForInput, and it reports a checkpoint when the state's
/// ordinal equals StepIndex.
/// </summary>
public class PopupCommand : StoryStep3
{
	public enum PopupCommandState
	{
		show,
		waitForInput,
		executeItemShown,
		hide,
		done
	}

	public PopupCommandState State;

	public string Id6;

	public string Title;

	public string Action;

	public bool IsFullscreen;

	public override bool IsAtCheckpoint()
	{
		return (int)State == StepIndex;
	}

	public override bool IsDone()
	{
		return State == PopupCommandState.done;
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			State = (PopupCommandState)((int)State + steps);
		}
	}

	public PopupCommand(string line)
	{
		Kind = StepKind.showItem;
		Id6 = TextParsingUtils.ExtractTokenText(line, "id(", ')', true);
		if (line.Contains("title"))
		{
			Title = TextParsingUtils.ExtractTokenText(line, "title(", ')', true);
		}
		if (line.Contains("action"))
		{
			Action = TextParsingUtils.ExtractTokenText(line, "action(", ')', true);
		}
		if (line.Contains("fullscreen"))
		{
			IsFullscreen = TextParsingUtils.ParseFirstIntToken(line, "fullscreen(", ')', true) == 1;
		}
	}

	public override bool WaitsForInput()
	{
		return State == PopupCommandState.waitForInput;
	}

	public override string GetStateName()
	{
		return State.ToString();
	}
}
