// Stand-in of the ink runtime: the story's flow. Continue() steps through the compiled containers from the current
// position, writing text to the line and collecting its tags, evaluating expressions on a stack, following diverts,
// tunnels and functions, and generating choices, until a line is complete or the flow stops (done, end, no more
// content); ChooseChoiceIndex() goes on from the chosen choice. Threads, external functions, READ_COUNT and the list
// functions other than LIST_COUNT are not read.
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
            public bool evaluating;
            // A function's text has begun: until then its newlines are dropped, and at its end its trailing ones are trimmed.
            public bool printed;
            public readonly Dictionary<string, object> temps = new Dictionary<string, object>();
        }

        Container rootContainer;
        readonly List<Frame> frames = new List<Frame>();
        readonly Dictionary<string, int> visitCounts = new Dictionary<string, int>();
        readonly Dictionary<string, int> turnIndices = new Dictionary<string, int>();
        readonly List<Choice> choices = new List<Choice>();
        int turnIndex;
        readonly List<object> evalStack = new List<object>();
        readonly List<StringBuilder> strings = new List<StringBuilder>();
        readonly List<string> tags = new List<string>();
        StringBuilder tag;
        bool glued;
        Random random = new Random();
        // Each frame evaluates on its own, as in ink: a function called in an expression writes its text as content.
        bool evaluating { get => Top.evaluating; set => Top.evaluating = value; }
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
            glued = false;
            var line = new StringBuilder();
            string atNewline = null, lineAtNewline = null;
            int tagsAtNewline = 0;
            while (canContinue)
            {
                object obj = Current();
                if (obj is Container inner) { Enter(inner); continue; }
                if (Step(obj, line)) Next(line);
                // After a line's newline the flow looks ahead (choices, diverts, logic); where the next line's text or
                // tags begin, it goes back to the state at the newline, as ink does, so that logic runs again with
                // what the game sets before the next line. Glue or a function's end that takes the newline back
                // drops that state.
                string now = Clean(line.ToString());
                if (atNewline != null && !now.StartsWith(lineAtNewline, StringComparison.Ordinal)) atNewline = null;
                else if (atNewline != null && (tags.Count > tagsAtNewline || now.Substring(lineAtNewline.Length).Trim().Length > 0)) { state.LoadJson(atNewline); line.Clear().Append(lineAtNewline); break; }
                if (atNewline == null && canContinue && now.EndsWith('\n')) { atNewline = state.ToJson(); lineAtNewline = now; tagsAtNewline = tags.Count; }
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
            Enter(choice.target);
        }

        object Current()
        {
            Frame f = Top;
            return f.index < f.container.content.Count ? f.container.content[f.index] : null;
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
                    return Follow(d, line);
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
                    if (w.temporary || Top.temps.ContainsKey(w.name)) Top.temps[w.name] = Pop();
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
                    // As in ink, none on a line without content or after a newline, after glue, or before a function's text.
                    else if (tag == null && !glued && (Top.type != FrameType.Function || Top.printed) && (line.Length > 0 || tags.Count > 0) && !line.ToString().TrimEnd(' ', '\t').EndsWith('\n')) line.Append('\n');
                    return true;
                case "<>":
                    TrimEnd(strings.Count > 0 ? strings[strings.Count - 1] : line);
                    glued |= strings.Count == 0;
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
                case "turns":
                    Container since = Container.Resolve(Top.container, rootContainer, ((DivertTarget)Pop()).path) as Container;
                    Push(since != null && turnIndices.TryGetValue(since.path, out int turn) ? turnIndex - turn : -1);
                    return true;
                case "choiceCnt": Push(choices.Count); return true;
                case "rnd":
                    int max = (int)Pop(), min = (int)Pop();
                    Push(random.Next(min, max + 1));
                    return true;
                case "srnd": random = new Random((int)Pop()); Push(null); return true;
                case "seq":
                    // A shuffle: the number of its elements over its visit count, one of them at random.
                    int elements = (int)Pop();
                    Pop();
                    Push(random.Next(elements));
                    return true;
                case "~ret":
                case "->->":
                    if (frames.Count < 2) throw new StoryException("Found " + s + " with nothing to return to");
                    Return(line);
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
            if (tag != null) tag.Append(s);
            else if (strings.Count > 0) strings[strings.Count - 1].Append(s);
            else
            {
                line.Append(s);
                if (s.Trim().Length == 0) return;
                // Text ends glue and the start of the functions that print it.
                glued = false;
                for (int i = frames.Count - 1; frames[i].type == FrameType.Function; i--) frames[i].printed = true;
            }
        }

        static void TrimEnd(StringBuilder sb)
        {
            while (sb.Length > 0 && char.IsWhiteSpace(sb[sb.Length - 1]) && sb[sb.Length - 1] != ' ') sb.Length--;
        }

        bool Follow(Divert d, StringBuilder line)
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
            Container from = Top.container;
            if (d.pushes != FrameType.None)
            {
                Next(line);
                frames.Add(new Frame { type = d.pushes });
            }
            if (found is Container c) Enter(c, from);
            else
            {
                // A path to an item inside a container: its container and index.
                int dot = path.LastIndexOf('.');
                Top.container = dot <= 0 ? rootContainer : Container.Resolve(Top.container, rootContainer, path.Substring(0, dot)) as Container;
                Top.index = int.Parse(path.Substring(dot + 1), CultureInfo.InvariantCulture);
            }
            return false;
        }

        // Enters a container at its start and counts the visit. After a divert from `from`, ink counts each container
        // newly entered: the target and those above it that do not hold `from`, and one that counts only at its start
        // where the divert enters it there.
        void Enter(Container c, Container from = null)
        {
            Top.container = c;
            Top.index = 0;
            bool atStart = true;
            for (Container child = null; c != null && (from == null ? child == null : !Holds(c, from) || c.countsAtStartOnly); child = c, c = c.parent)
            {
                atStart &= child == null || c.content.IndexOf(child) == 0;
                if (!atStart && c.countsAtStartOnly) continue;
                if (c.countsVisits) visitCounts[c.path] = Visits(c) + 1;
                if (c.countsTurns) turnIndices[c.path] = turnIndex;
            }
        }

        static bool Holds(Container c, Container inner) => inner != null && (inner == c || Holds(c, inner.parent));

        // Leaves the top frame; a function that printed text ends it without its trailing whitespace, as ink trims it.
        void Return(StringBuilder line)
        {
            if (Top.printed) while (line.Length > 0 && char.IsWhiteSpace(line[line.Length - 1])) line.Length--;
            frames.RemoveAt(frames.Count - 1);
        }

        // Moves past the current object, leaving finished containers; a named container that ends, or the root,
        // ends the flow (a function frame returns).
        void Next(StringBuilder line)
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
                        Return(line);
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

        // A temporary of the current frame, else a global, else a list's item (by its name, alone or after its list's
        // name) as a list of that item; null when none exists.
        object Variable(string name) => Top.temps.TryGetValue(name, out object value) ? value : variablesState[name] ?? ListItem(name);

        InkList ListItem(string name)
        {
            var list = new InkList(this);
            foreach (KeyValuePair<string, Dictionary<string, int>> def in listDefinitions)
                foreach (KeyValuePair<string, int> item in def.Value)
                    if (name == item.Key || name == def.Key + "." + item.Key) list.Set(def.Key + "." + item.Key, item.Value);
            return list.Count > 0 ? list : null;
        }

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
            v is bool b ? b : v is int i ? i != 0 : v is float f ? f != 0 : v is string s ? s.Length > 0 : v is InkList l ? l.Count > 0 : v != null;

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
                case "LIST_COUNT": Push(((InkList)Pop()).Count); return true;
                case "INT": Push((int)Convert.ToSingle(Pop(), CultureInfo.InvariantCulture)); return true;
                case "FLOAT": Push(Convert.ToSingle(Pop(), CultureInfo.InvariantCulture)); return true;
                case "FLOOR": case "CEILING":
                    object x = Pop();
                    Push(x is float xf ? (op == "FLOOR" ? MathF.Floor(xf) : MathF.Ceiling(xf)) : x);
                    return true;
                case "+": case "-": case "*": case "/": case "%": case "==": case "!=": case "?": case "!?": case "POW":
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
            if (a is InkList list) return list.Operate(op, (InkList)b);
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
            if (op == "POW") return MathF.Pow(Convert.ToSingle(a, CultureInfo.InvariantCulture), Convert.ToSingle(b, CultureInfo.InvariantCulture));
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

        // The position (every frame's container path and index, whether it evaluates, with its temporaries), visit counts,
        // the turns of the visits, the turn, the current line's text and tags and the choices on offer, written beside the
        // variables.
        internal void WriteFlow(Utf8JsonWriter w)
        {
            w.WriteStartArray("callstack");
            foreach (Frame f in frames)
            {
                w.WriteStartObject();
                if (f.container != null) { w.WriteString("cPath", f.container.path); w.WriteNumber("idx", f.index); }
                w.WriteNumber("type", (int)f.type);
                w.WriteBoolean("exp", f.evaluating);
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
            w.WriteStartObject("turnIndices");
            foreach (KeyValuePair<string, int> kv in turnIndices) w.WriteNumber(kv.Key, kv.Value);
            w.WriteEndObject();
            w.WriteNumber("turnIdx", turnIndex);
        }

        internal void ReadFlow(JsonElement root)
        {
            frames.Clear();
            foreach (JsonElement f in root.GetProperty("callstack").EnumerateArray())
            {
                var frame = new Frame { type = (FrameType)f.GetProperty("type").GetInt32(), evaluating = f.GetProperty("exp").GetBoolean() };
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
            turnIndices.Clear();
            foreach (JsonProperty t in root.GetProperty("turnIndices").EnumerateObject()) turnIndices[t.Name] = t.Value.GetInt32();
            turnIndex = root.GetProperty("turnIdx").GetInt32();
        }
    }
}
