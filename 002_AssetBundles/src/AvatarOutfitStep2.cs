/*
 * Builds a story step that reads avatar part names from a definition string into six lists:
 * clothes, hair, face, trinkets, body and overlays. When the shared StoryStep3.NoneIndex is zero
 * or more, each list also passes through CutAndAppendSuffix. The step has two stages, does not
 * wait for input and is done once it reaches the done stage.
 */
using System.Collections.Generic;

public class AvatarOutfitStep2 : StoryStep3
{
	public AvatarOutfitStep2.OutfitStage stage;

	public override void Advance(int amount = 1)
	{
		if (!this.IsDone())
		{
			// Starting from start (0), one call with the default amount of 1 reaches done (1),
			// after which further calls change nothing.
			this.stage += amount;
		}
	}

	public enum OutfitStage
	{
		start,
		done
	}

	public List<string> Clothes = new List<string>();

	public List<string> Hair = new List<string>();

	public List<string> Body = new List<string>();

	public List<string> Face = new List<string>();

	public List<string> Trinkets = new List<string>();

	public List<string> Overlays = new List<string>();

	public AvatarOutfitStep2(string definition)
	{
		this.Kind = StoryStep3.StepKind.unhideAvatarComponent;
		// Each list is read from the definition with its own prefix and ')' as the closing
		// character.
		this.Clothes = TextParsingUtils.SplitCommaValues(definition, "clothes(", ')', true);
		this.Hair = TextParsingUtils.SplitCommaValues(definition, "hair(", ')', true);
		this.Face = TextParsingUtils.SplitCommaValues(definition, "face(", ')', true);
		this.Trinkets = TextParsingUtils.SplitCommaValues(definition, "trinket(", ')', true);
		this.Body = TextParsingUtils.SplitCommaValues(definition, "body(", ')', true);
		this.Overlays = TextParsingUtils.SplitCommaValues(definition, "overlay(", ')', true);
		if (StoryStep3.NoneIndex >= 0)
		{
			// A NoneIndex of 0 keeps the suffix empty, while 3 gives "+3".
			string text = "";
			if (StoryStep3.NoneIndex > 0)
			{
				text = "+" + StoryStep3.NoneIndex.ToString();
			}
			this.Clothes = TextParsingUtils.CutAndAppendSuffix(this.Clothes, text);
			this.Hair = TextParsingUtils.CutAndAppendSuffix(this.Hair, text);
			this.Trinkets = TextParsingUtils.CutAndAppendSuffix(this.Trinkets, text);
			this.Body = TextParsingUtils.CutAndAppendSuffix(this.Body, text);
			this.Overlays = TextParsingUtils.CutAndAppendSuffix(this.Overlays, text);
			this.Face = TextParsingUtils.CutAndAppendSuffix(this.Face, text);
		}
	}

	public override string GetStateName()
	{
		return this.stage.ToString();
	}

	public override bool IsAtCheckpoint()
	{
		// StepIndex is cast to the enum, so 0 matches start and 1 matches done.
		return this.stage == (AvatarOutfitStep2.OutfitStage)this.StepIndex;
	}

	public override bool IsDone()
	{
		return this.stage == AvatarOutfitStep2.OutfitStage.done;
	}

	public override bool WaitsForInput()
	{
		return false;
	}
}
