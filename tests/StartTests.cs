// The start: the host boots the game through its scenes, and the lobby signs in and asks for its default bundles.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void HostRunsStartRestartLobbyAndTheLobbySignsIn()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N")));
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { HostProgram.Main(new[] { "1500" }); }
        finally { Console.SetOut(console); }

        string text = log.ToString();
        int start = text.IndexOf("scene SceneStart loaded"), restart = text.IndexOf("scene SceneRestart loaded");
        int lobby = text.IndexOf("scene SceneLobby2 loaded"), signIn = text.IndexOf("signInOrRegister");
        Assert.True(start >= 0 && start < restart && restart < lobby && lobby < signIn, text);
        Assert.Contains("getDefaultBundles", text.Substring(signIn));
    }
}
