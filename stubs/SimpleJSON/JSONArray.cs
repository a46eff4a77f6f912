// Stand-in for the SimpleJSON library used by the game: JSONArray, a JSON array. Reading an index
// out of range gives a missing node (== null) that appends when written into; Contain(string) is
// the game's own addition (is there an element with that text?).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= items.Count) return new JSONMissing(this, null, -1);
                JSONNode v = items[index];
                return v.IsNullLike ? new JSONMissing(this, null, index) : v;
            }
            set
            {
                if (index >= 0 && index < items.Count) items[index] = Store(value);
                else items.Add(Store(value));
            }
        }

        /// <summary>A key that is an integer text indexes the array; any other key reads as missing.</summary>
        public override JSONNode this[string key]
        {
            get { int i; return ToIndex(key, out i) ? this[i] : base[key]; }
            set { int i; if (ToIndex(key, out i)) this[i] = value; else base[key] = value; }
        }

        static bool ToIndex(string key, out int index)
        {
            return int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out index);
        }

        public override int Count { get { return items.Count; } }
        public override void Add(JSONNode item) { items.Add(Store(item)); }
        /// <summary>An array has no keys: the key is ignored and the item appended.</summary>
        public override void Add(string key, JSONNode item) { items.Add(Store(item)); }

        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= items.Count) return null;
            JSONNode v = items[index];
            items.RemoveAt(index);
            return v;
        }

        public override JSONNode Remove(string key) { int i; return ToIndex(key, out i) ? Remove(i) : null; }

        public override JSONNode Remove(JSONNode node)
        {
            return node is null ? null : Remove(items.FindIndex(x => ReferenceEquals(x, node.Self)));
        }

        /// <summary>True when an element is a scalar whose text equals value.</summary>
        public bool Contain(string value)
        {
            if (value is null) return false;
            foreach (JSONNode n in items)
                if (n is JSONData && !n.IsNullLike && n.Value == value) return true;
            return false;
        }

        public override List<JSONNode> Children { get { return new List<JSONNode>(items); } }

        /// <summary>The elements (a snapshot, so the array may be changed inside the loop).</summary>
        public IEnumerator<JSONNode> GetEnumerator() { return Children.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        internal override JSONNode Peek(int index)
        {
            return index < 0 || index >= items.Count || items[index].IsNullLike ? null : items[index];
        }

        internal override JSONNode Peek(string key) { int i; return ToIndex(key, out i) ? Peek(i) : null; }
        internal override string KindName { get { return "array"; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }
}
