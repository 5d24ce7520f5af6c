/*
 * Story step of kind enableAvatarExtension that reads an avatar id from its definition. It passes
 * through two states, start then done, without waiting for input.
 */
using System.Linq;using System;using System.Collections.Generic;using System.Collections;using System.Reflection;using DG.Tweening;using UnityEngine;
public class AvatarStep : StoryStep3 {
	
	public enum AvatarState {
		start,
		done,
		};

	public override bool WaitsForInput() {
		return false;
	}

	public override bool IsAtCheckpoint() {
		return (int) State == StepIndex;
	}

	public override void Advance(int steps = 1) {
		if (!IsDone()) {
			// From start, one step reaches done. After that, calls leave State unchanged.
			State = State + steps;
		}
	}

	public AvatarStep (string definition) {
		Kind = StepKind.enableAvatarExtension;
		AvatarId = TextParsingUtils.ExtractTokenText(definition, "id(", ')', true);
	}

	public string AvatarId = "";
	public AvatarState State;

	public override string GetStateName() {
		return State.ToString();
	}

	public override bool IsDone() {
		return State == AvatarState.done;
	}

}
