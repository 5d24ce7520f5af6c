// Test helper: the server stand-in's data file (its tables; the keys are in README.md), written by the test into a data
// folder and named by GAME_SERVER_DATA for as long as the helper lives. The server reads the file at each request, so a
// file written again holds from the next request on.
//
//   using var server = new ServerData(dataDir, "{\"start\": {\"h\": 5, \"e\": 3}}");   // Dispose resets GAME_SERVER_DATA
//   server.Write("{\"start\": {\"h\": 5, \"e\": 3, \"esec\": 2}}");
using System;
using System.IO;

public sealed class ServerData : IDisposable
{
    public const string FileName = "server-data.json";

    public readonly string Path;

    public ServerData(string dataDir, string json)
    {
        Directory.CreateDirectory(dataDir);
        Path = System.IO.Path.Combine(dataDir, FileName);
        Write(json);
        Environment.SetEnvironmentVariable("GAME_SERVER_DATA", Path);
    }

    public void Write(string json) => File.WriteAllText(Path, json);

    public void Dispose() => Environment.SetEnvironmentVariable("GAME_SERVER_DATA", null);
}
