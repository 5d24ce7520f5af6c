/*
 * Story step that moves through an ordered enum of states and answers done, input-wait and
 * checkpoint queries from the current one.
 */
using UnityEngine;

public class ChatStep : StoryStep3
{
	public ChatStep(string text)
	{
		this.Kind = StoryStep3.StepKind.chatClose;
	}

	public override string GetStateName()
	{
		return this.CurrentState.ToString();
	}

	public override bool IsDone()
	{
		return this.CurrentState == ChatStep.ChatStepState.done;
	}

	public override bool WaitsForInput()
	{
		return this.CurrentState == ChatStep.ChatStepState.waitForInput;
	}

	public override bool IsAtCheckpoint()
	{
		return (int)this.CurrentState == this.StepIndex;
	}

	public override void Advance(int steps = 1)
	{
		if (!this.IsDone())
		{
			// Advance(2) from waitForInput (1) lands on destroy (3); once done, further calls
			// change nothing.
			this.CurrentState += steps;
		}
	}

	public ChatStep.ChatStepState CurrentState;

	public string Message = "";

	public enum ChatStepState
	{
		start,
		waitForInput,
		delay,
		destroy,
		done
	}
}
