/*
 * Builds a story step that asks the player for text, configured by reading var, placeholder,
 * title, show and contenttype tokens from a definition string. The title and placeholder are
 * chosen from per-language arrays by the selected language and then normalized. Progress is held
 * in State and moved forward by Advance until it reaches done.
 */
#pragma warning disable 414, 3021

using UnityEngine;
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using GalriNixSDK;
using static Language;

public class DialogReadInputStep : StoryStep3 {

	public enum InputState {
		start = 0,
		waitForTextInput = 1,
		hide = 2,
		done = 3
	}


	/// <summary>
	/// Compares contentType with the names of NumberFormat values 0 and 1; a null or empty value,
	/// or one matching neither name, returns standard, and an unmatched name also logs a notice.
	/// </summary>
	public NumberFormat GetDialogContentType() {
		if (this.contentType == null || this.contentType.Length == 0)
		{
			return NumberFormat.standard;
		}
		for (int i = 0; i < 2; i++)
		{
			NumberFormat format = (NumberFormat)i;
			if (this.contentType.Equals(format.ToString()))
			{
				return format;
			}
		}
		AppUtilities.DiscardNoticeJ("StoryStepDialogReadInput.GetContentType() - unknown type.");
		return NumberFormat.standard;
	}


	public string GetPlaceholderLine15() {
		// The selected language's integer value indexes Placeholders, so the parsed array needs an
		// entry at that index.
		return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(this.Placeholders[(int)LanguageManager.SharedInstance.GetSelectedLanguage() ])));
	}


	public DialogReadInputStep(string definition) {
		this.Kind = StoryStep3.StepKind.readInput;
		this.VariableName = TextParsingUtils.ExtractTokenText(definition, "var(", ')', true);
		this.Placeholders = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(definition, "placeholder(", ')', false), false);
		this.titles = TextParsingUtils.ParseLocalizedEntries(TextParsingUtils.ExtractTokenText(definition, "title(", ')', false), false);
		if (definition.Contains("show"))
		{
			this.ShowValue = TextParsingUtils.ExtractTokenText(definition, "show(", ')', true);
		}
		if (definition.Contains("contenttype"))
		{
			this.contentType = TextParsingUtils.ExtractTokenText(definition, "contenttype(", ')', true);
		}
	}
	

	public override string GetStateName() {
		return this.State.ToString();
	}
	

	public override bool IsDone() {
		return this.State == DialogReadInputStep.InputState.done;
	}
	

	public override bool IsAtCheckpoint() {
		// Matches by position in InputState, so a StepIndex of 2 is reached at hide.
		return (int)this.State == StepIndex;
	}


	public override bool WaitsForInput() {
		return false;
	}


	public override void Advance(int steps = 1) {
		if (!this.IsDone())
		{
			// Adds steps to the state's integer value, so Advance() from start gives
			// waitForTextInput; once done, calls change nothing.
			this.State = (DialogReadInputStep.InputState)((int)this.State + steps);
		}
	}


	public string GetTitleLine46() {
		return TextParsingUtils.NormalizeColorTags(TextParsingUtils.NormalizeArabicPunctuation(TextParsingUtils.ResolvePilcrowBlock(this.titles[(int)LanguageManager.SharedInstance.GetSelectedLanguage() ])));
	}


	private string[] titles;
	public DialogReadInputStep.InputState State;
	public string[] Placeholders;
	/// <summary>
	/// Empty by default, so without a contenttype token the step uses standard.
	/// </summary>
	private string contentType = "";
	public string VariableName = "";
	public string ShowValue = "";
}
