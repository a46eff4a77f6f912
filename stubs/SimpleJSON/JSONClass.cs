// Stand-in for the SimpleJSON library used by the game: JSONClass, a JSON object that keeps its
// keys in insertion order. Reading an absent key gives a missing node (== null) that creates the
// key when written into. Keys, FirstKey and FirstValue are the game's own additions. Enumerating
// it gives the values in key order (the callers write foreach (JSONNode d in obj)).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONClass : JSONNode, IEnumerable<JSONNode>
    {
        readonly Dictionary<string, JSONNode> map = new Dictionary<string, JSONNode>();
        readonly List<string> order = new List<string>();

        public override JSONNode this[string key]
        {
            get
            {
                if (key is null) return base[key];
                JSONNode v;
                return map.TryGetValue(key, out v) && !v.IsNullLike ? v : new JSONMissing(this, key, -1);
            }
            set
            {
                if (key is null) throw new ArgumentNullException("key");
                if (!map.ContainsKey(key)) order.Add(key);
                map[key] = Store(value);
            }
        }

        /// <summary>The value at that position in key order.</summary>
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < order.Count ? this[order[index]] : base[index]; }
            set
            {
                if (index >= 0 && index < order.Count) this[order[index]] = value;
                else Add(value);
            }
        }

        public override int Count { get { return order.Count; } }

        /// <summary>Adds under the next free integer key ("0", "1", ...).</summary>
        public override void Add(JSONNode item)
        {
            int n = order.Count;
            while (map.ContainsKey(n.ToString())) n++;
            this[n.ToString()] = item;
        }

        /// <summary>Sets key to item (replacing an existing value); a null key adds as Add(item).</summary>
        public override void Add(string key, JSONNode item) { if (key is null) Add(item); else this[key] = item; }

        public override JSONNode Remove(string key)
        {
            JSONNode v;
            if (key is null || !map.TryGetValue(key, out v)) return null;
            map.Remove(key);
            order.Remove(key);
            return v;
        }

        public override JSONNode Remove(int index) { return index >= 0 && index < order.Count ? Remove(order[index]) : null; }

        public override JSONNode Remove(JSONNode node)
        {
            if (node is null) return null;
            JSONNode target = node.Self;
            foreach (string k in order)
                if (ReferenceEquals(map[k], target)) return Remove(k);
            return null;
        }

        public override bool HasKey(string key) { return key != null && map.ContainsKey(key); }

        /// <summary>A copy of the keys in order.</summary>
        public List<string> Keys { get { return new List<string>(order); } }

        /// <summary>The first key, or null when the object is empty.</summary>
        public string FirstKey { get { return order.Count > 0 ? order[0] : null; } }

        /// <summary>The first value, or a missing node (== null) when the object is empty.</summary>
        public JSONNode FirstValue { get { return this[0]; } }

        public override List<JSONNode> Children { get { return order.ConvertAll(k => map[k]); } }

        /// <summary>The values in key order (a snapshot, so the object may be changed inside the loop).</summary>
        public IEnumerator<JSONNode> GetEnumerator() { return Children.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override JSONNode Peek(string key)
        {
            JSONNode v;
            return key != null && map.TryGetValue(key, out v) && !v.IsNullLike ? v : null;
        }

        internal override JSONNode Peek(int index) { return index >= 0 && index < order.Count ? Peek(order[index]) : null; }
        internal override string KindName { get { return "object"; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < order.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, order[i]);
                sb.Append(':');
                map[order[i]].Write(sb);
            }
            sb.Append('}');
        }
    }
}
