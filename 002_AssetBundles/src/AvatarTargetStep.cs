/*
 * A story step built from a "target(...)" line that records which avatar parts it covers, then
 * moves from start to done without waiting for input. The constructor sets the part flags once,
 * and Advance, IsDone and IsAtCheckpoint track the two-value state.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class AvatarTargetStep : StoryStep3
{
	public enum AvatarState
	{
		start = 0,
		done = 1
	}

	public AvatarTargetStep.AvatarState State;
	public bool HasHair;
	public bool HasFace;
	public bool HasBody;
	public bool HasClothes;
	public bool HasTrinket;
	public bool HasOverlay;

	public override void Advance(int steps = 1)
	{
		if (!IsDone())
		{
			// The new state is the sum cast back to the enum; with the default step of 1, start
			// becomes done, after which Advance changes nothing.
			State = (AvatarTargetStep.AvatarState)((int)State + steps);
		}
	}

	public override bool IsDone()
	{
		return State == AvatarTargetStep.AvatarState.done;
	}

	public AvatarTargetStep(string line)
	{
		Kind = StoryStep3.StepKind.takeAndRestoreAvatarSnapshot;
		List<string> list = TextParsingUtils.SplitCommaValues(line, "target(", ')', true);
		for (int i = 0; i < list.Count; i++)
		{
			// Entries are matched by substring, and the first match wins, so an entry containing
			// both "hair" and "face" sets only HasHair.
			if (list[i].Contains("hair"))
			{
				this.HasHair = true;
			}
			else if (list[i].Contains("body"))
			{
				this.HasBody = true;
			}
			else if (list[i].Contains("clothes"))
			{
				this.HasClothes = true;
			}
			else if (list[i].Contains("face"))
			{
				this.HasFace = true;
			}
			else if (list[i].Contains("trinket"))
			{
				this.HasTrinket = true;
			}
			else if (list[i].Contains("overlay"))
			{
				this.HasOverlay = true;
			}
		}
		// Face and body always go together: naming either one sets both.
		if (this.HasFace || this.HasBody)
		{
			this.HasFace = (this.HasBody = true);
		}
		// If no entry named a known part, including when the list is empty, every part is
		// targeted.
		if (!this.HasHair && !this.HasFace && !this.HasBody && !this.HasClothes && !this.HasTrinket && !this.HasOverlay)
		{
			this.HasFace = (this.HasBody = (this.HasHair = (this.HasClothes = (this.HasTrinket = (this.HasOverlay = true)))));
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

	public override bool IsAtCheckpoint()
	{
		return (int)State == StepIndex;
	}
}
