// Stand-in of the SimpleJSON library: JSON nodes with parsing (by System.Text.Json) and compact serialisation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public enum JSONNodeType { Array = 1, Object = 2, String = 3, Number = 4, NullValue = 5, Boolean = 6, None = 7 }

    public abstract class JSONNode
    {
        public abstract JSONNodeType Tag { get; }
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual string Value { get { return ""; } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) { Add("", aItem); }
        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual JSONNode Remove(int aIndex) { return null; }

        public virtual double AsDouble { get { return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0.0; } }
        public virtual int AsInt { get { return (int)AsDouble; } }
        public virtual long AsLong { get { return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : (long)AsDouble; } }
        public virtual bool AsBool { get { return bool.TryParse(Value, out bool v) ? v : !string.IsNullOrEmpty(Value); } }
        public virtual float AsFloat { get { return (float)AsDouble; } }
        // A missing key read as an array or object becomes an empty one, written into its parent.
        public JSONArray AsArray { get { return this is JSONLazyCreator lazy ? lazy.Create(new JSONArray()) : this as JSONArray; } }
        public JSONObject AsObject { get { return this is JSONLazyCreator lazy ? lazy.Create(new JSONObject()) : this as JSONObject; } }

        public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }
        internal abstract void Write(StringBuilder sb);

        internal static string Escape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length + 2);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("X4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Malformed text makes JsonDocument.Parse throw a JsonException here, and nesting beyond
        /// 512 levels is refused, while SimpleJSON's own parser reads loose text without throwing
        /// for most faults and sets no depth limit.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return new JSONString(aJSON ?? "");
            JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip, MaxDepth = 512 };
            using (JsonDocument doc = JsonDocument.Parse(aJSON, options)) return FromElement(doc.RootElement);
        }

        static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject()) obj.Add(p.Name, FromElement(p.Value));
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String: return new JSONString(e.GetString());
                case JsonValueKind.Number: return new JSONNumber(e.GetDouble());
                case JsonValueKind.True: return new JSONBool(true);
                case JsonValueKind.False: return new JSONBool(false);
                default: return JSONNull.CreateOrGet();
            }
        }

        static bool IsNullNode(object o) { return o == null || o is JSONNull || o is JSONLazyCreator; }

        public static implicit operator JSONNode(string s) { return s == null ? (JSONNode)JSONNull.CreateOrGet() : new JSONString(s); }
        /// <summary>
        /// A missing key or index (a JSONLazyCreator) converts to "" here, because only a real null
        /// or JSONNull gives null; in SimpleJSON the conversion tests with the overloaded ==, so a
        /// missing key converts to null as well.
        /// </summary>
        public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) || d is JSONNull ? null : d.Value; }
        public static implicit operator JSONNode(double n) { return new JSONNumber(n); }
        public static implicit operator double(JSONNode d) { return ReferenceEquals(d, null) ? 0 : d.AsDouble; }
        public static implicit operator JSONNode(float n) { return new JSONNumber(n); }
        public static implicit operator float(JSONNode d) { return ReferenceEquals(d, null) ? 0 : d.AsFloat; }
        public static implicit operator JSONNode(int n) { return new JSONNumber(n); }
        public static implicit operator int(JSONNode d) { return ReferenceEquals(d, null) ? 0 : d.AsInt; }
        public static implicit operator JSONNode(long n) { return new JSONNumber(n); }
        public static implicit operator long(JSONNode d) { return ReferenceEquals(d, null) ? 0L : d.AsLong; }
        public static implicit operator JSONNode(bool b) { return new JSONBool(b); }
        public static implicit operator bool(JSONNode d) { return !ReferenceEquals(d, null) && d.AsBool; }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            bool aNull = IsNullNode(a), bNull = IsNullNode(b);
            if (aNull && bNull) return true;
            return !aNull && a.Equals(b);
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JSONObject : JSONNode
    {
        readonly OrderedDictionary<string, JSONNode> dict = new OrderedDictionary<string, JSONNode>();
        public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
        public override int Count { get { return dict.Count; } }
        public override JSONNode this[string aKey]
        {
            get { return dict.TryGetValue(aKey, out JSONNode n) ? n : new JSONLazyCreator(this, aKey); }
            set { dict[aKey] = value ?? JSONNull.CreateOrGet(); }
        }
        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= dict.Count ? null : dict.GetAt(aIndex).Value; }
            set { if (aIndex >= 0 && aIndex < dict.Count) dict.SetAt(aIndex, value ?? JSONNull.CreateOrGet()); }
        }
        public override void Add(string aKey, JSONNode aItem)
        {
            dict[aKey ?? Guid.NewGuid().ToString()] = aItem ?? JSONNull.CreateOrGet();
        }
        public override JSONNode Remove(string aKey)
        {
            return dict.Remove(aKey, out JSONNode n) ? n : null;
        }
        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> kv in dict)
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append('"').Append(Escape(kv.Key)).Append('"').Append(':');
                kv.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();
        public override JSONNodeType Tag { get { return JSONNodeType.Array; } }
        public override int Count { get { return list.Count; } }
        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= list.Count ? new JSONLazyCreator(this) : list[aIndex]; }
            set
            {
                if (value == null) value = JSONNull.CreateOrGet();
                if (aIndex < 0 || aIndex >= list.Count) list.Add(value); else list[aIndex] = value;
            }
        }
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this); }
            set { list.Add(value ?? JSONNull.CreateOrGet()); }
        }
        public override void Add(string aKey, JSONNode aItem) { list.Add(aItem ?? JSONNull.CreateOrGet()); }
        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= list.Count) return null;
            JSONNode n = list[aIndex];
            list.RemoveAt(aIndex);
            return n;
        }
        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0) sb.Append(',');
                list[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONString : JSONNode
    {
        string data;
        public JSONString(string aData) { data = aData ?? ""; }
        public override JSONNodeType Tag { get { return JSONNodeType.String; } }
        public override string Value { get { return data; } }
        internal override void Write(StringBuilder sb) { sb.Append('"').Append(Escape(data)).Append('"'); }
        public override bool Equals(object obj)
        {
            if (base.Equals(obj)) return true;
            if (obj is string s) return data == s;
            return obj is JSONString js && data == js.data;
        }
        public override int GetHashCode() { return data.GetHashCode(); }
    }

    public class JSONNumber : JSONNode
    {
        double data;
        public JSONNumber(double aData) { data = aData; }
        public override JSONNodeType Tag { get { return JSONNodeType.Number; } }
        public override string Value { get { return data.ToString("R", CultureInfo.InvariantCulture); } }
        public override double AsDouble { get { return data; } }
        public override long AsLong { get { return (long)data; } }
        public override bool AsBool { get { return data != 0; } }
        internal override void Write(StringBuilder sb) { sb.Append(Value); }
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (base.Equals(obj)) return true;
            if (obj is JSONNumber n) return data == n.data;
            if (obj is double || obj is float || obj is int || obj is long || obj is short || obj is byte || obj is uint || obj is ulong || obj is decimal)
                return Convert.ToDouble(obj, CultureInfo.InvariantCulture) == data;
            return false;
        }
        public override int GetHashCode() { return data.GetHashCode(); }
    }

    public class JSONBool : JSONNode
    {
        bool data;
        public JSONBool(bool aData) { data = aData; }
        public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }
        public override string Value { get { return data ? "true" : "false"; } }
        public override double AsDouble { get { return data ? 1 : 0; } }
        public override bool AsBool { get { return data; } }
        internal override void Write(StringBuilder sb) { sb.Append(Value); }
        public override bool Equals(object obj)
        {
            if (obj is bool b) return data == b;
            return obj is JSONBool jb && data == jb.data;
        }
        public override int GetHashCode() { return data.GetHashCode(); }
    }

    public class JSONNull : JSONNode
    {
        static readonly JSONNull instance = new JSONNull();
        /// <summary>
        /// Always the one shared instance here; SimpleJSON hands out a new node on each call when
        /// its reuseSameInstance switch is off.
        /// </summary>
        public static JSONNull CreateOrGet() { return instance; }
        public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }
        public override string Value { get { return "null"; } }
        public override bool AsBool { get { return false; } }
        internal override void Write(StringBuilder sb) { sb.Append("null"); }
        public override bool Equals(object obj) { return obj == null || obj is JSONNull; }
        public override int GetHashCode() { return 0; }
    }

    // A missing key or index: equals null, reads as 0, "" or false, and turns into a real node when written through.
    internal class JSONLazyCreator : JSONNode
    {
        JSONNode node;
        readonly string key;
        public JSONLazyCreator(JSONNode aNode) { node = aNode; key = null; }
        public JSONLazyCreator(JSONNode aNode, string aKey) { node = aNode; key = aKey; }
        public override JSONNodeType Tag { get { return JSONNodeType.None; } }

        internal T Create<T>(T aVal) where T : JSONNode => node == null ? aVal : Set(aVal);

        T Set<T>(T aVal) where T : JSONNode
        {
            if (key == null) node.Add(aVal); else node.Add(key, aVal);
            node = null;
            return aVal;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set { Set(new JSONArray()).Add(value); }
        }
        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { Set(new JSONObject()).Add(aKey, value); }
        }
        public override void Add(JSONNode aItem) { Set(new JSONArray()).Add(aItem); }
        public override void Add(string aKey, JSONNode aItem) { Set(new JSONObject()).Add(aKey, aItem); }
        internal override void Write(StringBuilder sb) { sb.Append("null"); }
        public override bool Equals(object obj) { return obj == null || ReferenceEquals(this, obj); }
        public override int GetHashCode() { return 0; }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
    }
}
