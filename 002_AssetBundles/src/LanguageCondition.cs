/*
 * Two story steps that each parse a text definition in their constructor and then move through a
 * two-value state, start then done. Advance adds its step count to the state's integer value and
 * stops changing it once the state is done.
 */
using UnityEngine;
using System.Linq;
using Ink.Runtime;

public class LanguageCondition : StoryStep3 {

	public enum LanguageState { start, done } 
	public LanguageState State = LanguageState.start;

	public string LanguageCode = "en";
	public static Language ActiveLanguage;

	public LanguageCondition(string definition) {
		Kind = StoryStep3.StepKind.defaultLang;
		LanguageCode = TextParsingUtils.ExtractTokenText(definition, "lang(", ')', true);
		// ActiveLanguage is static, so the most recently constructed condition sets it for every
		// instance.
		ActiveLanguage = LanguageManager.FromString(LanguageCode);
	}
	public override bool IsAtCheckpoint() {
		// Compares the state's integer value (start 0, done 1) with the inherited StepIndex.
		return (int) this.State == StepIndex;
	}
	public override bool WaitsForInput() {
		return false;
	}
	public override void Advance(int steps = 1) {
		if (!IsDone())
        {
			this.State  = (LanguageCondition.LanguageState)((int) this.State  + steps);
		}
	}
	public override string GetStateName() {
		return this.State.ToString();
	}
	public override bool IsDone() {
		return this.State == LanguageState.done;
	}
}


public class TimedCondition : StoryStep3 {

	public enum TimedState { start, done } 
	public TimedState State = TimedState.start;

	/// <summary>
	/// Stays -1 when the definition does not contain "time", and that Contains check is
	/// case-sensitive.
	/// </summary>
	public float TimeLimit = -1f;

	public TimedCondition(string definition) {
		Kind = StoryStep3.StepKind.stopAmbient;
		if(definition.Contains("time")) {
			TimeLimit = TextParsingUtils.ParseFirstFloatField(definition, "time(",')', true);
		}
	}

	public override string GetStateName() {
		return this.State.ToString();
	}
	public override bool WaitsForInput() {
		return false;
	}
	public override bool IsAtCheckpoint() {
		return (int) this.State == StepIndex;
	}
	public override bool IsDone() {
		return this.State == TimedState.done;
	}
	public override void Advance(int steps = 1) {
		if (!IsDone())
        {
			this.State  = (TimedState)((int) this.State  + steps);
		}
	}
}
