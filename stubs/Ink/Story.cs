// Stand-in of the ink runtime: Story reads its compiled JSON (the list definitions, the root container for its flow,
// see StoryFlow.cs, whose global declarations fill a working variable store) and saves and loads its state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Ink.Runtime
{
    public class StoryException : Exception
    {
        public StoryException(string message) : base(message) { }
    }

    public class Choice
    {
        public string text;
        public int index;
        internal Container target;
    }

    public partial class Story
    {
        internal readonly Dictionary<string, Dictionary<string, int>> listDefinitions = new Dictionary<string, Dictionary<string, int>>();
        public VariablesState variablesState { get; }
        public StoryState state { get; }
        public Story(string jsonString)
        {
            variablesState = new VariablesState(this);
            state = new StoryState(this);
            using (JsonDocument doc = JsonDocument.Parse(jsonString))
            {
                JsonElement rootObject = doc.RootElement;
                // Only the presence of inkVersion is checked; the ink runtime also throws when the
                // file's version is newer than it supports or older than its minimum compatible
                // one.
                if (rootObject.ValueKind != JsonValueKind.Object || !rootObject.TryGetProperty("inkVersion", out _))
                    throw new StoryException("ink version number not found. Are you sure it's a valid .ink.json file?");
                if (rootObject.TryGetProperty("listDefs", out JsonElement defs) && defs.ValueKind == JsonValueKind.Object)
                {
                    foreach (JsonProperty def in defs.EnumerateObject())
                    {
                        Dictionary<string, int> items = new Dictionary<string, int>();
                        foreach (JsonProperty item in def.Value.EnumerateObject()) items[item.Name] = item.Value.GetInt32();
                        listDefinitions[def.Name] = items;
                    }
                }
                if (!rootObject.TryGetProperty("root", out JsonElement root) || root.ValueKind != JsonValueKind.Array || root.GetArrayLength() == 0)
                    throw new StoryException("Root node for ink not found. Are you sure it's a valid .ink.json file?");
                rootContainer = Container.Read(root, this, null, "");
                frames.Add(new Frame { type = FrameType.Tunnel });
                // The global declarations run as a flow of their own, as ink does, before the story starts.
                if (rootContainer.named.TryGetValue("global decl", out object decl)) { Enter((Container)decl); Continue(); }
                Enter(rootContainer);
            }
        }

        internal object ReadValue(JsonElement token)
        {
            switch (token.ValueKind)
            {
                case JsonValueKind.Number:
                    string raw = token.GetRawText();
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
                    return (float)token.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.String:
                    string s = token.GetString();
                    return s.StartsWith("^") ? s.Substring(1) : null;
                case JsonValueKind.Object:
                    if (token.TryGetProperty("^->", out JsonElement divert)) return new DivertTarget(divert.GetString());
                    if (token.TryGetProperty("list", out JsonElement items))
                    {
                        InkList list = new InkList(this);
                        foreach (JsonProperty item in items.EnumerateObject()) list.Set(item.Name, item.Value.GetInt32());
                        if (token.TryGetProperty("origins", out JsonElement origins))
                            foreach (JsonElement origin in origins.EnumerateArray()) list.AddOrigin(origin.GetString());
                        return list;
                    }
                    return null;
                default: return null;
            }
        }
    }

    public class VariablesState
    {
        readonly Story story;
        readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        internal VariablesState(Story story) { this.story = story; }

        internal void Declare(string name, object value) { globals[name] = value; }

        public object this[string variableName]
        {
            get { return globals.TryGetValue(variableName, out object v) ? v : null; }
            set
            {
                if (!globals.ContainsKey(variableName))
                    throw new StoryException("Cannot assign to a variable (" + variableName + ") that hasn't been declared in the story");
                if (value == null) throw new NullReferenceException("Cannot pass null to VariableState");
                if (value is double d) value = (float)d;
                if (!(value is int || value is float || value is string || value is bool || value is InkList))
                    throw new StoryException("Invalid value passed to VariableState: " + value);
                globals[variableName] = value;
            }
        }

        internal void Write(Utf8JsonWriter w) => WriteValues(w, globals);

        internal static void WriteValues(Utf8JsonWriter w, Dictionary<string, object> values)
        {
            w.WriteStartObject();
            foreach (KeyValuePair<string, object> kv in values)
            {
                w.WritePropertyName(kv.Key);
                switch (kv.Value)
                {
                    case int i: w.WriteNumberValue(i); break;
                    case float f: w.WriteRawValue(f == Math.Floor(f) && !float.IsInfinity(f) ? f.ToString("0.0", CultureInfo.InvariantCulture) : f.ToString("R", CultureInfo.InvariantCulture)); break;
                    case bool b: w.WriteBooleanValue(b); break;
                    case string s: w.WriteStringValue("^" + s); break;
                    case InkList l: l.Write(w); break;
                    case DivertTarget d: w.WriteStartObject(); w.WriteString("^->", d.path); w.WriteEndObject(); break;
                }
            }
            w.WriteEndObject();
        }

        internal void Read(JsonElement vars)
        {
            foreach (JsonProperty p in vars.EnumerateObject())
            {
                object v = story.ReadValue(p.Value);
                if (v != null) globals[p.Name] = v;
            }
        }
    }

    public class StoryState
    {
        const int saveVersion = 10;
        readonly Story story;
        internal StoryState(Story story) { this.story = story; }

        public string ToJson()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms))
                {
                    w.WriteStartObject();
                    w.WritePropertyName("variablesState");
                    story.variablesState.Write(w);
                    story.WriteFlow(w);
                    w.WriteNumber("inkSaveVersion", saveVersion);
                    w.WriteEndObject();
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public void LoadJson(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement root = doc.RootElement;
                // Only the presence of inkSaveVersion is checked, while the ink runtime also
                // rejects saves older than its minimum compatible version. This stub writes and
                // reads its own layout, with the callstack, visit counts and choices at the top
                // level, not the ink runtime's per-flow one, so saves do not carry between the
                // two.
                if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("inkSaveVersion", out _) || !root.TryGetProperty("variablesState", out JsonElement vars))
                    throw new StoryException("ink save format incorrect, can't load.");
                story.variablesState.Read(vars);
                story.ReadFlow(root);
            }
        }
    }
}
