// Stand-in of the ink runtime: the story's flow. Continue() steps through the compiled containers from the current
// position, writing text to the line and collecting its tags, evaluating expressions on a stack, following diverts,
// tunnels and functions, and generating choices, until a line is complete or the flow stops (done, end, no more
// content); ChooseChoiceIndex() goes on from the chosen choice. Threads, lists in expressions, external functions
// and randomness are not read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Text;
using System.Text.Json;

namespace Ink.Runtime
{
    public partial class Story
    {
        class Frame
        {
            public Container container;
            public int index;
            public FrameType type;
            public readonly Dictionary<string, object> temps = new Dictionary<string, object>();
        }

        Container rootContainer;
        readonly List<Frame> frames = new List<Frame>();
        readonly Dictionary<string, int> visitCounts = new Dictionary<string, int>();
        readonly List<Choice> choices = new List<Choice>();
        int turnIndex;
        readonly List<object> evalStack = new List<object>();
        readonly List<StringBuilder> strings = new List<StringBuilder>();
        readonly List<string> tags = new List<string>();
        StringBuilder tag;
        bool evaluating;
        string text = "";

        public bool canContinue => Top.container != null;
        public string currentText => text;
        public List<string> currentTags => new List<string>(tags);
        public List<Choice> currentChoices => new List<Choice>(choices);

        Frame Top => frames[frames.Count - 1];

        public string Continue()
        {
            if (!canContinue) throw new StoryException("Can't continue - should check canContinue before calling Continue");
            choices.Clear();
            tags.Clear();
            var line = new StringBuilder();
            bool lineEnded = false;
            string atNewline = null;
            while (canContinue)
            {
                object obj = Current();
                // After a line's newline the flow looks ahead (choices, diverts, logic); where the next line's text or
                // tags begin, it goes back to the state at the newline, as ink does, so that logic runs again with
                // what the game sets before the next line.
                if (lineEnded && StartsOutput(obj)) { state.LoadJson(atNewline); break; }
                if (obj is Container inner) { Enter(inner); continue; }
                if (Step(obj, line)) Next();
                if (!lineEnded && line.Length > 0 && line[line.Length - 1] == '\n' && line.ToString().Trim().Length > 0) { lineEnded = true; atNewline = state.ToJson(); }
                else if (lineEnded && (line.Length == 0 || line[line.Length - 1] != '\n')) lineEnded = false;
            }
            if (!canContinue) TakeInvisibleDefault();
            text = Clean(line.ToString());
            return text;
        }

        public void ChooseChoiceIndex(int choiceIdx)
        {
            if (choiceIdx < 0 || choiceIdx >= choices.Count) throw new StoryException("choice out of range");
            Choice choice = choices[choiceIdx];
            choices.Clear();
            turnIndex++;
            frames.RemoveRange(1, frames.Count - 1);
            Enter(choice.target);
        }

        object Current()
        {
            Frame f = Top;
            return f.index < f.container.content.Count ? f.container.content[f.index] : null;
        }

        bool StartsOutput(object obj)
        {
            if (evaluating || strings.Count > 0 || tag != null) return false;
            if (obj is string s) return s == "#" || (s.StartsWith("^") && s.Length > 1);
            return obj is int || obj is float || obj is Tag;
        }

        // Runs one object; false when it moved the position itself.
        bool Step(object obj, StringBuilder line)
        {
            switch (obj)
            {
                case null:
                    return true;
                case string s:
                    return Command(s, line);
                case Divert d:
                    return Follow(d);
                case ChoicePoint cp:
                    Offer(cp);
                    return true;
                case DivertTarget _:
                case InkList _:
                case int _:
                case float _:
                case bool _:
                    if (evaluating) Push(obj); else Write(Text(obj), line);
                    return true;
                case VariableRead r:
                    Push(Variable(r.name) ?? throw new StoryException("Variable not found: " + r.name));
                    return true;
                case VisitRead v:
                    Push(Visits(Container.Resolve(Top.container, rootContainer, v.target) as Container));
                    return true;
                case VariableWrite w:
                    if (w.temporary) Top.temps[w.name] = Pop();
                    else variablesState.Declare(w.name, Pop());
                    return true;
                case Tag t:
                    if (strings.Count == 0) tags.Add(t.text.Trim());
                    return true;
            }
            throw new StoryException("Unsupported ink content: " + obj);
        }

        bool Command(string s, StringBuilder line)
        {
            if (s.StartsWith("^"))
            {
                if (evaluating) Push(s.Substring(1)); else Write(s.Substring(1), line);
                return true;
            }
            switch (s)
            {
                case "\n":
                    if (strings.Count > 0) strings[strings.Count - 1].Append('\n');
                    else if (tag == null && line.ToString().Trim().Length > 0 && line[line.Length - 1] != '\n') line.Append('\n');
                    return true;
                case "<>":
                    TrimEnd(strings.Count > 0 ? strings[strings.Count - 1] : line);
                    return true;
                case "ev": evaluating = true; return true;
                case "/ev": evaluating = false; return true;
                case "str": evaluating = false; strings.Add(new StringBuilder()); return true;
                case "/str":
                    StringBuilder sb = strings[strings.Count - 1];
                    strings.RemoveAt(strings.Count - 1);
                    evaluating = true;
                    Push(sb.ToString());
                    return true;
                case "#": tag = new StringBuilder(); return true;
                case "/#":
                    if (strings.Count == 0) tags.Add(tag.ToString().Trim());
                    tag = null;
                    return true;
                case "out": Write(Text(Pop()), line); return true;
                case "pop": Pop(); return true;
                case "du": Push(evalStack[evalStack.Count - 1]); return true;
                case "nop": return true;
                case "void": Push(null); return true;
                case "visit": Push(Math.Max(0, Visits(Top.container) - 1)); return true;
                case "turn": Push(turnIndex); return true;
                case "~ret":
                case "->->":
                    if (frames.Count < 2) throw new StoryException("Found " + s + " with nothing to return to");
                    frames.RemoveAt(frames.Count - 1);
                    return false;
                case "done":
                case "end":
                    if (s == "end") choices.Clear();
                    Top.container = null;
                    return false;
            }
            if (Operate(s)) return true;
            throw new StoryException("Unsupported ink command: " + s);
        }

        void Write(string s, StringBuilder line)
        {
            if (strings.Count > 0) strings[strings.Count - 1].Append(s);
            else if (tag != null) tag.Append(s);
            else line.Append(s);
        }

        static void TrimEnd(StringBuilder sb)
        {
            while (sb.Length > 0 && char.IsWhiteSpace(sb[sb.Length - 1]) && sb[sb.Length - 1] != ' ') sb.Length--;
        }

        bool Follow(Divert d)
        {
            if (d.conditional && !Truthy(Pop())) return true;
            string path = d.target;
            if (d.toVariable)
            {
                if (!(Variable(d.target) is DivertTarget dt)) throw new StoryException("Divert to a variable that holds no divert target: " + d.target);
                path = dt.path;
            }
            object found = Container.Resolve(Top.container, rootContainer, path);
            if (found == null) throw new StoryException("Divert target not found: " + path);
            if (d.pushes != FrameType.None)
            {
                Next();
                frames.Add(new Frame { type = d.pushes });
            }
            if (found is Container c) Enter(c);
            else
            {
                // A path to an item inside a container: its container and index.
                int dot = path.LastIndexOf('.');
                Top.container = dot <= 0 ? rootContainer : Container.Resolve(Top.container, rootContainer, path.Substring(0, dot)) as Container;
                Top.index = int.Parse(path.Substring(dot + 1), CultureInfo.InvariantCulture);
            }
            return false;
        }

        void Enter(Container c)
        {
            Top.container = c;
            Top.index = 0;
            if (c.countsVisits) visitCounts[c.path] = Visits(c) + 1;
        }

        // Moves past the current object, leaving finished containers; a named container that ends, or the root,
        // ends the flow (a function frame returns).
        void Next()
        {
            Frame f = Top;
            f.index++;
            while (f.index >= f.container.content.Count)
            {
                Container parent = f.container.parent;
                int at = parent == null ? -1 : parent.content.IndexOf(f.container);
                if (at < 0)
                {
                    if (f.type == FrameType.Function)
                    {
                        frames.RemoveAt(frames.Count - 1);
                        if (evaluating) Push(null);
                        return;
                    }
                    f.container = null;
                    return;
                }
                f.container = parent;
                f.index = at + 1;
            }
        }

        void Offer(ChoicePoint cp)
        {
            bool show = !cp.hasCondition || Truthy(Pop());
            string choiceOnly = cp.hasChoiceOnlyContent ? Text(Pop()) : "";
            string start = cp.hasStartContent ? Text(Pop()) : "";
            Container target = Container.Resolve(Top.container, rootContainer, cp.target) as Container;
            if (target == null) throw new StoryException("Choice target not found: " + cp.target);
            if (!show || cp.onceOnly && Visits(target) > 0) return;
            choices.Add(new Choice { text = (start + choiceOnly).Trim(), target = target, index = cp.isInvisibleDefault ? -1 : choices.Count });
        }

        // With only an invisible default left, the flow takes it; invisible defaults are never shown.
        void TakeInvisibleDefault()
        {
            if (choices.Count > 0 && choices.TrueForAll(c => c.index < 0))
            {
                Enter(choices[0].target);
                choices.Clear();
                return;
            }
            choices.RemoveAll(c => c.index < 0);
            for (int i = 0; i < choices.Count; i++) choices[i].index = i;
        }

        // A temporary of the current frame, else a global; null when neither exists.
        object Variable(string name) => Top.temps.TryGetValue(name, out object value) ? value : variablesState[name];

        int Visits(Container c) => c != null && visitCounts.TryGetValue(c.path, out int n) ? n : 0;

        void Push(object value) => evalStack.Add(value);

        object Pop()
        {
            if (evalStack.Count == 0) throw new StoryException("ink evaluation stack is empty");
            object v = evalStack[evalStack.Count - 1];
            evalStack.RemoveAt(evalStack.Count - 1);
            return v;
        }

        static bool Truthy(object v) =>
            v is bool b ? b : v is int i ? i != 0 : v is float f ? f != 0 : v is string s ? s.Length > 0 : v != null;

        static string Text(object v) =>
            v is float f ? f.ToString(CultureInfo.InvariantCulture) : v is bool b ? (b ? "true" : "false") : v == null ? "" : v.ToString();

        bool Operate(string op)
        {
            switch (op)
            {
                case "!": Push(!Truthy(Pop())); return true;
                case "_":
                    object n = Pop();
                    Push(n is float nf ? (object)(-nf) : -(int)n);
                    return true;
                case "+": case "-": case "*": case "/": case "%": case "==": case "!=":
                case "<": case ">": case "<=": case ">=": case "&&": case "||": case "MIN": case "MAX":
                    object b = Pop(), a = Pop();
                    Push(Binary(op, a, b));
                    return true;
            }
            return false;
        }

        static object Binary(string op, object a, object b)
        {
            if (op == "&&") return Truthy(a) && Truthy(b);
            if (op == "||") return Truthy(a) || Truthy(b);
            if (a is string || b is string)
            {
                string x = Text(a), y = Text(b);
                if (op == "+") return x + y;
                if (op == "==") return x == y;
                if (op == "!=") return x != y;
                throw new StoryException("Operator " + op + " is not defined for strings");
            }
            if (a is bool ab) a = ab ? 1 : 0;
            if (b is bool bb) b = bb ? 1 : 0;
            if (a is int i && b is int j) return Arithmetic(op, i, j);
            return Arithmetic(op, Convert.ToSingle(a, CultureInfo.InvariantCulture), Convert.ToSingle(b, CultureInfo.InvariantCulture));
        }

        // Two ints give an int, as in ink; otherwise both are floats.
        static object Arithmetic<T>(string op, T x, T y) where T : INumber<T>
        {
            switch (op)
            {
                case "+": return x + y;
                case "-": return x - y;
                case "*": return x * y;
                case "/": return x / y;
                case "%": return x % y;
                case "==": return x == y;
                case "!=": return x != y;
                case "<": return x < y;
                case ">": return x > y;
                case "<=": return x <= y;
                case ">=": return x >= y;
                case "MIN": return T.Min(x, y);
                default: return T.Max(x, y);
            }
        }

        // As ink prints a line: inline whitespace at a line's start and end is dropped and runs of it become one space.
        static string Clean(string s)
        {
            var sb = new StringBuilder(s.Length);
            int whitespaceStart = -1, lineStart = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                bool inline = c == ' ' || c == '\t';
                if (inline && whitespaceStart == -1) whitespaceStart = i;
                if (!inline)
                {
                    if (c != '\n' && whitespaceStart > 0 && whitespaceStart != lineStart) sb.Append(' ');
                    whitespaceStart = -1;
                }
                if (c == '\n') lineStart = i + 1;
                if (!inline) sb.Append(c);
            }
            return sb.ToString();
        }

        // The position (every frame's container path and index, with its temporaries), visit counts, turn, the current
        // line's text and tags and the choices on offer, written beside the variables.
        internal void WriteFlow(Utf8JsonWriter w)
        {
            w.WriteStartArray("callstack");
            foreach (Frame f in frames)
            {
                w.WriteStartObject();
                if (f.container != null) { w.WriteString("cPath", f.container.path); w.WriteNumber("idx", f.index); }
                w.WriteNumber("type", (int)f.type);
                w.WritePropertyName("temp");
                VariablesState.WriteValues(w, f.temps);
                w.WriteEndObject();
            }
            w.WriteEndArray();
            w.WriteStartArray("currentChoices");
            foreach (Choice c in choices)
            {
                w.WriteStartObject();
                w.WriteString("text", c.text);
                w.WriteNumber("index", c.index);
                w.WriteString("targetPath", c.target.path);
                w.WriteEndObject();
            }
            w.WriteEndArray();
            w.WriteString("currentText", text);
            w.WriteStartArray("currentTags");
            foreach (string t in tags) w.WriteStringValue(t);
            w.WriteEndArray();
            w.WriteStartObject("visitCounts");
            foreach (KeyValuePair<string, int> kv in visitCounts) w.WriteNumber(kv.Key, kv.Value);
            w.WriteEndObject();
            w.WriteNumber("turnIdx", turnIndex);
        }

        internal void ReadFlow(JsonElement root)
        {
            frames.Clear();
            foreach (JsonElement f in root.GetProperty("callstack").EnumerateArray())
            {
                var frame = new Frame { type = (FrameType)f.GetProperty("type").GetInt32() };
                if (f.TryGetProperty("cPath", out JsonElement path))
                {
                    frame.container = Container.Resolve(null, rootContainer, path.GetString()) as Container;
                    if (frame.container == null) throw new StoryException("Saved position not found in the story: " + path.GetString());
                    frame.index = f.GetProperty("idx").GetInt32();
                }
                foreach (JsonProperty t in f.GetProperty("temp").EnumerateObject()) frame.temps[t.Name] = ReadValue(t.Value);
                frames.Add(frame);
            }
            choices.Clear();
            foreach (JsonElement c in root.GetProperty("currentChoices").EnumerateArray())
                choices.Add(new Choice { text = c.GetProperty("text").GetString(), index = c.GetProperty("index").GetInt32(), target = Container.Resolve(null, rootContainer, c.GetProperty("targetPath").GetString()) as Container });
            text = root.GetProperty("currentText").GetString();
            tags.Clear();
            foreach (JsonElement t in root.GetProperty("currentTags").EnumerateArray()) tags.Add(t.GetString());
            visitCounts.Clear();
            foreach (JsonProperty v in root.GetProperty("visitCounts").EnumerateObject()) visitCounts[v.Name] = v.Value.GetInt32();
            turnIndex = root.GetProperty("turnIdx").GetInt32();
        }
    }
}
