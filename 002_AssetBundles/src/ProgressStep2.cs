/*
 * A story step built from one text line: it takes the id( ) token and an optional scale( ) value,
 * then moves from start to done without waiting for input.
 */
using System;
using UnityEngine;

public class ProgressStep2 : StoryStep3
{
    #region enums
    public enum ProgressState { start, done };
    #endregion

    #region public fields
    public ProgressState CurrentState;
    public override bool IsDone()
    {
        return CurrentState == ProgressState.done;
    }

    /// <summary>
    /// Stays -1 when the text holds no "scale".
    /// </summary>
    public float ScaleFactor = -1;
    public string TargetId = "";
    #endregion

    #region constructor
    public ProgressStep2(string s)
    {
        Kind = StepKind.environmentFlip;

        TargetId = TextParsingUtils.ExtractTokenText(s, "id(", ')', true);
        if (s.Contains("scale"))
        {
            ScaleFactor = TextParsingUtils.ParseFirstFloatField(s, "scale(", ')', true);
        }
    }
    #endregion

    #region public methods
    public override void Advance(int steps = 1)
    {
        if (IsDone() == false)
        {
            // From start (0), one step gives done (1); once done, further calls change nothing.
            CurrentState = (ProgressState)((int)CurrentState + steps);
        }
    }

    public override string GetStateName()
    {
        return CurrentState.ToString();
    }

    public override bool WaitsForInput()
    {
        return false;
    }

    public override bool IsAtCheckpoint()
    {
        // True when the state's number equals the inherited StepIndex.
        return (int)CurrentState == StepIndex;
    }

    #endregion
}
