// Stand-in of the ink runtime: InkList, a list value held in the variable store (items as "Origin.item" with
// their values, resolved against the story's list definitions), printed and combined as ink's expressions do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Ink.Runtime
{
    public class InkList
    {
        readonly Story story;
        readonly Dictionary<string, int> items = new Dictionary<string, int>();
        readonly List<string> origins = new List<string>();
        internal InkList(Story story) { this.story = story; }

        internal void Set(string fullName, int value)
        {
            items[fullName] = value;
            int dot = fullName.IndexOf('.');
            if (dot > 0) AddOrigin(fullName.Substring(0, dot));
        }

        internal void AddOrigin(string name) { if (!origins.Contains(name)) origins.Add(name); }

        internal int Count => items.Count;

        // As ink prints a list: its items' names in the order of their values.
        public override string ToString() =>
            string.Join(", ", items.OrderBy(kv => kv.Value).ThenBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => kv.Key.Substring(kv.Key.IndexOf('.') + 1)));

        // Ink's operators on two lists: union (+), without (-), holds every item of a list that is not empty (?, !?),
        // the same items (==, !=).
        internal object Operate(string op, InkList other)
        {
            if (op == "?" || op == "!?") return (items.Count > 0 && other.items.Count > 0 && other.items.Keys.All(items.ContainsKey)) == (op == "?");
            if (op == "==" || op == "!=") return (items.Count == other.items.Count && other.items.Keys.All(items.ContainsKey)) == (op == "==");
            if (op != "+" && op != "-") throw new StoryException("Operator " + op + " is not defined for lists");
            var result = new InkList(story);
            foreach (string origin in origins) result.AddOrigin(origin);
            foreach (KeyValuePair<string, int> kv in op == "+" ? items.Concat(other.items) : items.Where(kv => !other.items.ContainsKey(kv.Key))) result.Set(kv.Key, kv.Value);
            return result;
        }

        public bool ContainsItemNamed(string itemName)
        {
            foreach (string fullName in items.Keys)
                if (fullName.Substring(fullName.IndexOf('.') + 1) == itemName) return true;
            return false;
        }

        public void AddItem(string itemName)
        {
            foreach (string origin in origins)
            {
                if (story.listDefinitions.TryGetValue(origin, out Dictionary<string, int> def) && def.TryGetValue(itemName, out int value))
                {
                    items[origin + "." + itemName] = value;
                    return;
                }
            }
            throw new StoryException("Could not add the item " + itemName + " to this list because it isn't known to any list definitions previously associated with this list.");
        }

        internal void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            w.WriteStartObject("list");
            foreach (KeyValuePair<string, int> kv in items) w.WriteNumber(kv.Key, kv.Value);
            w.WriteEndObject();
            if (items.Count == 0 && origins.Count > 0)
            {
                w.WriteStartArray("origins");
                foreach (string origin in origins) w.WriteStringValue(origin);
                w.WriteEndArray();
            }
            w.WriteEndObject();
        }
    }
}
