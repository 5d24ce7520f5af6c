/*
 * Story step that opens a chat session. The constructor turns the argument string into a session
 * id and a persistence flag. The step then moves from start to done after one default Advance and
 * never waits for input.
 */
using System;

public class ChatOpenCommand : StoryStep3
{
    public ChatOpenCommand.OpenState State;
    public bool IsPersistent;
    public string SessionId = "";
    public string RawArguments = "";
    public ChatOpenCommand(string arguments)
    {
        Kind = StoryStep3.StepKind.chatOpen;
        RawArguments = arguments;
        if (arguments.Contains("session"))
        {
            SessionId = TextParsingUtils.ExtractTokenText(arguments, "session(", ')', true);
        }
        // Without a session( value the step gets a random five-character id. The persistent flag
        // is read only when an explicit id was given, so in that case it stays false.
        if (SessionId.Length == 0)
        {
            SessionId = AppUtilities.RandomAlphanumeric(5);
        }
        else if (arguments.Contains("persistent"))
        {
            IsPersistent = TextParsingUtils.ParseFirstIntToken(arguments, "persistent(", ')', true) == 1;
        }
    }
    public override bool IsDone()
    {
        return State == ChatOpenCommand.OpenState.done;
    }
    public override bool IsAtCheckpoint()
    {
        return (int)State == StepIndex;
    }
    public override void Advance(int steps = 1)
    {
        if (!IsDone())
        {
            State = (ChatOpenCommand.OpenState)((int)State + steps);
        }
    }
    public override bool WaitsForInput()
    {
        return false;
    }
    public override string GetStateName()
    {
        return State.ToString();
    }
    public enum OpenState
    {
        start = 0,
        done = 1
    }
}
