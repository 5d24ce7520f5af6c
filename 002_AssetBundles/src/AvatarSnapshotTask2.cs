/*
 * Builds an avatar snapshot story step from a text definition. The constructor turns target(...)
 * entries into per-part include flags and reads optional index(...) and persistent(...) numbers.
 * The step then moves through two states, never waits for input, and counts as finished once
 * Advance brings State to done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarSnapshotTask2 : StoryStep3
{
	public AvatarSnapshotTask2(string definition)
	{
		this.Kind = StoryStep3.StepKind.takeAvatarSnapshot;
		List<string> targets = TextParsingUtils.SplitCommaValues(definition, "target(", ')', true);
		for (int i = 0; i < targets.Count; i++)
		{
			// Matching is by substring and the first matching keyword wins, so an entry containing
			// both "hair" and "face" sets only IncludeHair.
			if (targets[i].Contains("hair"))
			{
				this.IncludeHair = true;
			}
			else if (targets[i].Contains("body"))
			{
				this.IncludeBody = true;
			}
			else if (targets[i].Contains("clothes"))
			{
				this.IncludeClothes = true;
			}
			else if (targets[i].Contains("face"))
			{
				this.IncludeFace = true;
			}
			else if (targets[i].Contains("trinket"))
			{
				this.IncludeTrinkets = true;
			}
			else if (targets[i].Contains("overlay"))
			{
				this.IncludeOverlay = true;
			}
		}
		// Face and body are always taken together: asking for either turns on both.
		if (this.IncludeFace || this.IncludeBody)
		{
			this.IncludeFace = this.IncludeBody = true;
		}
		// An empty or unrecognised target list selects every part.
		if (!this.IncludeHair && !this.IncludeFace && !this.IncludeBody && !this.IncludeClothes && !this.IncludeTrinkets && !this.IncludeOverlay)
		{
			this.IncludeFace = this.IncludeBody = this.IncludeHair = this.IncludeClothes = this.IncludeTrinkets = this.IncludeOverlay = true;
		}
		if (definition.Contains("index("))
		{
			this.TargetIndex = TextParsingUtils.ParseFirstIntToken(definition, "index(", ')', true);
		}
		if (definition.Contains("persistent("))
		{
			this.PersistentId = TextParsingUtils.ParseFirstIntToken(definition, "persistent(", ')', true);
		}
	}

	public override bool WaitsForInput()
	{
		return false;
	}

	public override bool IsDone()
	{
		return this.State == AvatarSnapshotTask2.SnapshotState.done;
	}

	public override string GetStateName()
	{
		return this.State.ToString();
	}

	public override void Advance(int steps = 1)
	{
		if (!this.IsDone())
		{
			this.State += steps;
		}
	}

	public override bool IsAtCheckpoint()
	{
		return (int)this.State == this.StepIndex;
	}

	public enum SnapshotState
	{
		start,
		done
	}

	public AvatarSnapshotTask2.SnapshotState State;

	public bool IncludeHair;

	public bool IncludeFace;

	public bool IncludeBody;

	public bool IncludeClothes;

	public bool IncludeTrinkets;

	public bool IncludeOverlay;

	public int PersistentId;

	/// <summary>
	/// Stays -1 when the definition has no index( token.
	/// </summary>
	public int TargetIndex = -1;
}
