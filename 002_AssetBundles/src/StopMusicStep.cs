/// <summary>
/// Story step that records which music to stop and the fade duration. musicId is read from id(...)
/// only when the string contains "id", and fadeDuration is read from time(...), otherwise
/// defaulting to 2.0. Advance moves its state from start to done, IsAtCheckpoint compares that
/// state with StepIndex, and it never waits for input.
/// </summary>
public class StopMusicStep : StoryStep3
{
    public enum StopMusicStepState { start, done }
    public StopMusicStepState state;
    public override void Advance(int steps = 1)
    {
        if (!IsDone()) state += steps;
    }
    public override string GetStateName()
    {
        return state.ToString();
    }

    public override bool IsAtCheckpoint()
    {
        return (int)state == StepIndex;
    }

    public override bool IsDone()
    {
        return state == StopMusicStepState.done;
    }
    public string musicId = "";
    public float fadeDuration = 2.0f;
    public StopMusicStep(string parameters)
    {
        Kind = StepKind.stopMusic;

        if (parameters.Contains("id"))
        {
            musicId = TextParsingUtils.ExtractTokenText(parameters, "id(", ')', true);
        }
        if (parameters.Contains("time"))
        {
            fadeDuration = TextParsingUtils.ParseFirstFloatField(parameters, "time(", ')', true);
        }
    }

    public override bool WaitsForInput()
    {
        return false;
    }

}
