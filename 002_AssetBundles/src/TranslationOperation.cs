/*
 * A translation story step that never waits for input and moves its state from start toward done
 * by the number of steps passed to Advance.
 */
using TMPro;
using UnityEngine;

public class TranslationOperation : StoryStep3 
{
    public enum TranslationState
    {
        start, done
    };
    public TranslationState currentState;
    
    public TranslationOperation(string source) 
    {
        Kind = StoryStep3.StepKind.useTranslationV2;
    }
    public override bool WaitsForInput()
    {
        return false;
    }
    public override void Advance(int steps = 1)
    {
        if (!IsDone()) 
        {
            // Stops advancing once the state equals done.
            currentState += steps;
        }
    }
    public override string GetStateName() 
    {
        return currentState.ToString();
    }
    public override bool IsAtCheckpoint()
    {
        // The numeric state is compared with StepIndex, where start is 0 and done is 1.
        return (int)currentState == StepIndex;
    }
    public override bool IsDone()
    {
        return currentState == TranslationState.done;
    }
}
