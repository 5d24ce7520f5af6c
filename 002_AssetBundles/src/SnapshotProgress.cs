/// <summary>
/// Tracks a two-state step, start then done, that marks itself as an environment-snapshot step and
/// never waits for input. Advance moves the state forward until it reaches done.
/// </summary>
public class SnapshotProgress : StoryStep3 {
  public enum StepState {
    start = 0,
    done
  }
  public StepState CurrentState;

  public override bool IsDone()
  {
    return ( CurrentState == StepState.done );
  }

  public SnapshotProgress (string name)
  {
    Kind = StepKind.takeEnvSnapshot;
}

  public override bool IsAtCheckpoint()
  {
    // The state's number, 0 for start and 1 for done, is compared with StepIndex.
    return ( (int)CurrentState == StepIndex );
  }

  public override string GetStateName()
  {
    return CurrentState.ToString();
  }

  public override void Advance(int steps = 1)
  {
    if ( ! IsDone() )
    CurrentState = (StepState)( (int)CurrentState + steps );
  }

  public override bool WaitsForInput()
  {
    return false;
  }
}
