// The start: does the engine's part (the boot scene's objects, the scene builders, the frame loop).
using System;

internal static class HostProgram
{
    private static int Main(string[] args)
    {
        Console.WriteLine("host: the engine stand-in is not joined up yet");
        return 0;
    }
}
