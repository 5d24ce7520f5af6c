// Test helper: starts the game through the host's own start, on a fresh data folder unless one is given, and gives
// back the engine's log; `more` drives the game after the start, with the log still captured.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class HostRun
{
    public static string NewDataDir(string tag) => Path.Combine(Path.GetTempPath(), tag + "-" + Guid.NewGuid().ToString("N"));

    public static string Run(int frames, Action<StringWriter> more = null, string dataDir = null)
    {
        Engine.Reset();
        // A start is a new process: the account is read again from the data folder, the story ranking from the content,
        // the social notifications and badges start empty, and no bundle or download of the last run is left in the
        // bundle manager.
        typeof(Account).GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        JsonRecordLoader.ClearBalanceEntries();
        foreach (Type single in new[] { typeof(NotificationQueue), typeof(BadgeProgressTracker), typeof(ConfigTable), typeof(RecordCatalog), typeof(EntryNavigator), typeof(StatTable) })
            single.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        AssetBundles.AssetBundleManager.PDMNHFAKOMB();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir ?? NewDataDir("host"));
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            HostProgram.Main(new[] { frames.ToString() });
            more?.Invoke(log);
        }
        finally { Console.SetOut(console); }
        return log.ToString();
    }
}
