/// <summary>
/// Moves a dialogue through show, showDialog, waitForInput, hide and done by adding to the enum's
/// ordinal in Advance. Input is awaited only in waitForInput. The checkpoint test compares that
/// ordinal with StepIndex.
/// </summary>
public class DialogueStep : StoryStep3
{
	public enum DialogueStepState
	{
		show,
		showDialog,
		waitForInput,
		hide,
		done
	}

	public DialogueStepState currentState;

	public string targetId = "";

	public DialogueStep(string line)
	{
		Kind = StoryStep3.StepKind.storyLogo;
		// Takes the text after "id(" up to the closing parenthesis.
		targetId = TextParsingUtils.ExtractTokenText(line, "id(", ')', true);
	}

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			currentState = (DialogueStepState)((int)currentState + steps);
		}
	}

	public override bool WaitsForInput()
	{
		return currentState == DialogueStepState.waitForInput;
	}

	public override bool IsAtCheckpoint()
	{
		return (int)currentState == StepIndex;
	}

	public override string GetStateName()
	{
		return currentState.ToString();
	}

	public override bool IsDone()
	{
		return currentState == DialogueStepState.done;
	}
}
