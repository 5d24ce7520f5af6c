using System;
using System.Collections.Generic;

public class DialogueCommand : StoryStep3
{
	/// <summary>
	/// Stages run in numeric order, because Advance moves between them by adding to the underlying
	/// integer; done (4) is the end point that IsDone tests for.
	/// </summary>
	public enum DialogueState
	{
		show = 0,
		showDialog = 1,
		waitForInput = 2,
		hide = 3,
		done = 4
	}
	
	/// <summary>
	/// Every new command starts at show (0), and only Advance changes this value in the code shown
	/// here.
	/// </summary>
	public DialogueCommand.DialogueState State = DialogueCommand.DialogueState.show;
	
	/// <summary>
	/// Stays false unless the definition contains an sfxloop option whose first integer is exactly
	/// 1.
	/// </summary>
	public bool SfxLoop = false;
	
	/// <summary>
	/// Holds one entry per language and is indexed by the selected language cast to int, so entries
	/// must follow the language enum's order.
	/// </summary>
	private string[] localizedTexts;
	
	public string CombinedText = "";
	
	/// <summary>
	/// Each text getter reads the same language entry; the innermost call resolves a block and the
	/// two outer calls normalize that result, so the getters differ only in which helpers they
	/// chain.
	/// </summary>
	public string GetSelectedLanguageText()
	{
		return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	/// <summary>
	/// Only the waitForInput stage reports that it is waiting for input.
	/// </summary>
	public override bool WaitsForInput()
	{
		return this.State == DialogueCommand.DialogueState.waitForInput;
	}
	
	public string GetVariantTextA()
	{
		return TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeNewlineTokens(TextParsingUtils.ResolvePilcrowBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	public string GetPrimaryText()
	{
		return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizePostText(TextParsingUtils.ResolveMarkerBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	public string GetSecondaryText()
	{
		return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeUidText(TextParsingUtils.ResolveSlotBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	public string GetTertiaryText()
	{
		return TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	public string GetQuaternaryText()
	{
		return TextParsingUtils.NormalizeStoryLoadError(TextParsingUtils.NormalizeUidText(TextParsingUtils.ResolveMarkerBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	public string GetVariantTextB()
	{
		return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeQuoteTokens(TextParsingUtils.ResolvePilcrowBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	/// <summary>
	/// Every dialogue command is built with Kind set to dialogTitle, whatever its definition
	/// contains.
	/// </summary>
	public DialogueCommand(string definition, List<string> arguments)
	{
		this.Kind = StoryStep3.StepKind.dialogTitle;
		
		// The arguments are copied into a new list before TakeSfxEntry gets them, so whatever that
		// call does to its list never reaches the caller's list.
		List<string> list = new List<string>();
		for (int i = 0; i < arguments.Count; i++)
		{
			list.Add(arguments[i]);
		}
		this.CombinedText = TextParsingUtils.TakeSfxEntry(list);
		// SfxLoop is only parsed when this substring is present, so a definition without it keeps
		// the default of false.
		if (definition.Contains("sfxloop"))
		{
			this.SfxLoop = (TextParsingUtils.ParseFirstIntToken(definition, "sfxloop(", ')', true) == 1);
		}
		// Only the definition is parsed for the localized texts; the arguments feed only
		// CombinedText.
		this.localizedTexts = TextParsingUtils.ParseLocalizedEntries(definition, false);
	}
	
	public string GetVariantTextC()
	{
		return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeNewlineTokens(TextParsingUtils.ResolveSlotBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	public string GetVariantTextD()
	{
		return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolvePilcrowBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	/// <summary>
	/// Returns the enum member name, for example "waitForInput".
	/// </summary>
	public override string GetStateName()
	{
		return this.State.ToString();
	}
	
	/// <summary>
	/// After the command is done, further calls leave it unchanged.
	/// </summary>
	public override void Advance(int steps = 1)
	{
		if (!this.IsDone())
		{
			// Moves forward by plain addition. For example, from waitForInput (2) a call with
			// steps = 2 lands on done (4).
			this.State = (DialogueCommand.DialogueState)((int)this.State + steps);
		}
	}
	
	public string GetVariantTextE()
	{
		return TextParsingUtils.NormalizeLegacyKey(TextParsingUtils.NormalizeCardText(TextParsingUtils.ResolveSlotBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	public override bool IsDone()
	{
		return this.State == DialogueCommand.DialogueState.done;
	}
	
	public string GetVariantTextF()
	{
		return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeErrorTitle(TextParsingUtils.ResolveMarkerBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	public string GetVariantTextG()
	{
		return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolveSlotBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	public string GetVariantTextH()
	{
		return TextParsingUtils.NormalizeBitsText(TextParsingUtils.NormalizeNewlineTokens(TextParsingUtils.ResolvePilcrowBlock(this.localizedTexts[(int)LanguageManager.SharedInstance.GetSelectedLanguage()])));
	}
	
	/// <summary>
	/// Compares the stage's numeric value with StepIndex. With StepIndex 2, this is true only while
	/// the state is waitForInput.
	/// </summary>
	public override bool IsAtCheckpoint()
	{
		return (int)this.State == this.StepIndex;
	}
}
