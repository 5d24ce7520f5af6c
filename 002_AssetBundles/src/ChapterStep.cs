/*
 * Story step of kind chapterEnd that parses an integer chapter id from its definition. It goes
 * from start to done in a single Advance and never waits for input.
 */
using System.Collections.Generic;using System;using System.Linq;using DG.Tweening;using UnityEngine;using System.Reflection;
public class ChapterStep : StoryStep3 {

	public enum ChapterState {
		start,
		done,
		};
	
	public int ChapterId;
	public ChapterState State;

	public ChapterStep(string definition) {
		Kind = StepKind.chapterEnd;
		ChapterId = TextParsingUtils.ParseFirstIntToken(definition, "id(", ')', true);
	}

	public override void Advance(int steps = 1) {
		if (!IsDone()) {
			State = State + steps;
		}
	}

	public override bool WaitsForInput() {
		return false;
	}

	public override bool IsDone() {
		return State == ChapterState.done;
	}

	public override string GetStateName() {
		return State.ToString();
	}

	public override bool IsAtCheckpoint() {
		// Compares the state's ordinal (0 for start, 1 for done) with StepIndex.
		return (int) State == StepIndex;
	}

}
