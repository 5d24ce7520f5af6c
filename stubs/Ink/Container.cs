// Stand-in of the ink runtime: the compiled ink JSON read into containers (content by index, named content, visit
// flags) and the objects that the story's flow steps through (diverts, choice points, variable reads and writes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Ink.Runtime
{
    internal class Container
    {
        public Container parent;
        public string path = "";
        public int flags;
        public bool countsVisits => (flags & 1) != 0;
        public bool countsTurns => (flags & 2) != 0;
        public bool countsAtStartOnly => (flags & 4) != 0;
        public readonly List<object> content = new List<object>();
        public readonly Dictionary<string, object> named = new Dictionary<string, object>();

        // An array of compiled ink: its items in order; a last item that is an object holds named content and flags.
        public static Container Read(JsonElement array, Story story, Container parent, string path)
        {
            var c = new Container { parent = parent, path = path };
            int count = array.GetArrayLength();
            for (int i = 0; i < count; i++)
            {
                JsonElement item = array[i];
                if (i == count - 1 && (item.ValueKind == JsonValueKind.Null || item.ValueKind == JsonValueKind.Object && IsTerminator(item)))
                {
                    if (item.ValueKind == JsonValueKind.Object) c.ReadTerminator(item, story);
                    continue;
                }
                c.content.Add(ReadObject(item, story, c, Join(path, i.ToString(CultureInfo.InvariantCulture))));
            }
            return c;
        }

        static bool IsTerminator(JsonElement obj)
        {
            foreach (JsonProperty p in obj.EnumerateObject())
                if (p.Value.ValueKind != JsonValueKind.Array && p.Name != "#f" && p.Name != "#n") return false;
            return true;
        }

        // The flags ("#f"), the name that the parent knows this container by ("#n") and the named sub-containers.
        void ReadTerminator(JsonElement obj, Story story)
        {
            foreach (JsonProperty p in obj.EnumerateObject())
            {
                if (p.Name == "#f") flags = p.Value.GetInt32();
                else if (p.Name == "#n") { if (parent != null) parent.named[p.Value.GetString()] = this; }
                else named[p.Name] = Read(p.Value, story, this, Join(path, p.Name));
            }
        }

        static string Join(string path, string component) => path.Length == 0 ? component : path + "." + component;

        static object ReadObject(JsonElement token, Story story, Container parent, string path)
        {
            switch (token.ValueKind)
            {
                case JsonValueKind.Array:
                    return Read(token, story, parent, path);
                case JsonValueKind.String:
                    return token.GetString();
                case JsonValueKind.Object:
                    return story.ReadValue(token) ?? ReadCommand(token);
                default:
                    return story.ReadValue(token);
            }
        }

        static object ReadCommand(JsonElement obj)
        {
            foreach ((string key, FrameType pushes) in new[] { ("->", FrameType.None), ("->t->", FrameType.Tunnel), ("f()", FrameType.Function) })
                if (obj.TryGetProperty(key, out JsonElement to)) return new Divert { target = to.GetString(), toVariable = Flag(obj, "var"), conditional = Flag(obj, "c"), pushes = pushes };
            if (obj.TryGetProperty("*", out JsonElement target))
                return new ChoicePoint { target = target.GetString(), flags = obj.TryGetProperty("flg", out JsonElement flg) ? flg.GetInt32() : 0 };
            if (obj.TryGetProperty("VAR?", out target)) return new VariableRead { name = target.GetString() };
            if (obj.TryGetProperty("CNT?", out target)) return new VisitRead { target = target.GetString() };
            if (obj.TryGetProperty("VAR=", out target)) return new VariableWrite { name = target.GetString() };
            if (obj.TryGetProperty("temp=", out target)) return new VariableWrite { name = target.GetString(), temporary = true };
            if (obj.TryGetProperty("#", out target)) return new Tag { text = target.GetString() };
            // An object with any other key, such as an external function call ("x()") or a
            // variable pointer ("^var"), throws here, while the ink runtime reads both.
            throw new StoryException("Unsupported ink object: " + obj.GetRawText());
        }

        static bool Flag(JsonElement obj, string key) => obj.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.True;

        // A path of compiled ink: components split by '.', a number is an index, '^' the parent, a name is named
        // content. A path that starts with '.' is relative to the container that holds `from`.
        public static object Resolve(Container from, Container root, string path)
        {
            if (path.Length == 0) return root;
            string[] parts = path.Split('.');
            object current = root;
            int start = 0;
            if (path.StartsWith("."))
            {
                current = from;
                start = 2;
            }
            for (int i = start; i < parts.Length; i++)
            {
                if (!(current is Container c)) return null;
                string part = parts[i];
                if (part == "^") current = c.parent;
                else if (int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index))
                    current = index >= 0 && index < c.content.Count ? c.content[index] : null;
                else current = c.named.TryGetValue(part, out object n) ? n : null;
                // A component that does not resolve gives null here; the ink runtime instead falls
                // back to the deepest content it reached, as an approximate result, and logs a
                // warning.
                if (current == null) return null;
            }
            return current;
        }
    }

    internal enum FrameType { None = -1, Tunnel = 0, Function = 1 }

    internal class Divert
    {
        public string target;
        public bool toVariable;
        public bool conditional;
        public FrameType pushes = FrameType.None;
    }

    internal class ChoicePoint
    {
        public string target;
        public int flags;
        public bool hasCondition => (flags & 1) != 0;
        public bool hasStartContent => (flags & 2) != 0;
        public bool hasChoiceOnlyContent => (flags & 4) != 0;
        public bool isInvisibleDefault => (flags & 8) != 0;
        public bool onceOnly => (flags & 16) != 0;
    }

    internal class DivertTarget
    {
        public readonly string path;
        public DivertTarget(string path) { this.path = path; }
        public override string ToString() => path;
    }

    internal class VariableRead { public string name; }
    internal class VisitRead { public string target; }
    internal class VariableWrite { public string name; public bool temporary; }
    internal class Tag { public string text; }
}
