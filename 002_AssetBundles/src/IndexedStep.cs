/*
 * Story step with two states, start and done, that moves forward through Advance and never waits
 * for input. Its constructor reads an optional target index from the definition text.
 */
using System.Linq;
using UnityEngine;

public class IndexedStep : StoryStep3 {
    public enum StepState {
        start,
        done
    }

    public StepState CurrentState;

    public override bool IsDone() {
        return CurrentState == StepState.done;
    }

    public override void Advance(int steps = 1) {
        if (!IsDone()) {
            // Adds to the enum's underlying value: from start (0), one step lands on done (1).
            CurrentState += steps;
        }
    }

    /// <summary>
    /// Stays -1 when the definition text has no "index".
    /// </summary>
    public int TargetIndex = -1;

    public IndexedStep(string definition) {
        Kind = StepKind.setBit;
        if (definition.Contains("index")) {
            // Reads the integer after "index(" up to the closing parenthesis.
            TargetIndex = TextParsingUtils.ParseFirstIntToken(definition, "index(", ')', true);
        }
    }

    public override bool IsAtCheckpoint() {
        return CurrentState == (StepState)StepIndex;
    }

    public override bool WaitsForInput() {
        return false;
    }

    public override string GetStateName() {
        return CurrentState.ToString();
    }
}
