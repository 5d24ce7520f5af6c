// Test helper: starts the game through the host's own start, on a fresh data folder unless one is given, and gives
// back the engine's log; `more` drives the game after the start, with the log still captured. A start is a new
// process (NewProcess), as is the start of a test that builds its own objects. Also what a data folder holds for the
// device: an account saved there before a start, and the files that another device on the same server would have.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class HostRun
{
    public static string NewDataDir(string tag) => Path.Combine(Path.GetTempPath(), tag + "-" + Guid.NewGuid().ToString("N"));

    // A new process of the game on the data folder: a clean engine, no bundle or download of the last run left in the
    // bundle manager, and the game's static state as a start finds it (no account read, no singleton, listener, timer,
    // cached reply, flag or count of the last run).
    public static void NewProcess(string dataDir)
    {
        Engine.Reset();
        AssetBundles.AssetBundleManager.ResetAll();
        foreach (FirstStatic first in FirstStatics) first.Restore();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
    }

    // Each static field of the game's types with its first value, taken before any test runs. A value, a text or a none
    // is put back as it was; a list, dictionary, set or array that a type made for itself gets back its first entries;
    // any other object that a type made for itself stays.
    static readonly FirstStatic[] FirstStatics = typeof(Account).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral).Select(f => new FirstStatic(f)).ToArray();

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void TakeFirstStatics() => _ = FirstStatics.Length;

    sealed class FirstStatic
    {
        readonly FieldInfo field;
        readonly object value;
        readonly object[] entries;

        public FirstStatic(FieldInfo field)
        {
            this.field = field;
            value = field.GetValue(null);
            if (value is System.Collections.IEnumerable collection && !(value is string)) entries = collection.Cast<object>().ToArray();
        }

        public void Restore()
        {
            if (value is Array array)
            {
                if (array.Rank != 1) return;
                Array first = Array.CreateInstance(array.GetType().GetElementType(), entries.Length);
                for (int i = 0; i < entries.Length; i++) first.SetValue(entries[i], i);
                if (!field.IsInitOnly) field.SetValue(null, first);
                else Array.Copy(first, array, array.Length);
            }
            else if (entries != null) Refill(field.GetValue(null));
            else if (!field.IsInitOnly && (value == null || value is string || field.FieldType.IsValueType || value.GetType().IsValueType)) field.SetValue(null, value);
        }

        // The same collection, emptied and given its first entries.
        void Refill(object collection)
        {
            if (collection == null) { if (!field.IsInitOnly) field.SetValue(null, value); collection = value; }
            MethodInfo clear = collection.GetType().GetMethod("Clear", Type.EmptyTypes);
            if (clear == null) return;
            clear.Invoke(collection, null);
            if (collection is System.Collections.IDictionary dictionary)
                foreach (object entry in entries)
                {
                    Type pair = entry.GetType();
                    object key = entry is System.Collections.DictionaryEntry d ? d.Key : pair.GetProperty("Key").GetValue(entry);
                    object item = entry is System.Collections.DictionaryEntry e ? e.Value : pair.GetProperty("Value").GetValue(entry);
                    dictionary[key] = item;
                }
            else
            {
                MethodInfo add = collection.GetType().GetMethods().FirstOrDefault(m => (m.Name == "Add" || m.Name == "Enqueue" || m.Name == "Push") && m.GetParameters().Length == 1);
                foreach (object entry in entries) add?.Invoke(collection, new[] { entry });
            }
        }
    }

    public static string Run(int frames, Action<StringWriter> more = null, string dataDir = null)
    {
        NewProcess(dataDir ?? NewDataDir("host"));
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

    // An account saved in the data folder before a start, as the game saves it: a new one, filled by `fill`.
    public static void SavedAccount(string dataDir, Action<Account> fill)
    {
        NewProcess(dataDir);
        fill(Account.Current);
        Account.Current.SaveProgress();
    }

    // The game's own files in the data folder (the server's ledger and data file are not the device's).
    public static Dictionary<string, byte[]> DeviceFiles(string dataDir) => Directory.GetFiles(dataDir)
        .Where(f => !f.EndsWith("server-ledger.json") && !f.EndsWith(ServerData.FileName)).ToDictionary(f => f, File.ReadAllBytes);

    // Another device on the same server: the game's files are replaced by the given ones (none: a new install).
    public static void SwitchDevice(string dataDir, Dictionary<string, byte[]> files = null)
    {
        foreach (string file in DeviceFiles(dataDir).Keys) File.Delete(file);
        foreach (var file in files ?? new Dictionary<string, byte[]>()) File.WriteAllBytes(file.Key, file.Value);
    }

    // A text of the client's text table, in the selected language.
    public static string Text(string key) => LocalizedTextProvider.Default.GetDecodedTextByKeySelected(key);
}
