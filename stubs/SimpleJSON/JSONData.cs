// Stand-in for the SimpleJSON library used by the game: JSONData, a scalar kept as text together
// with what it is (string, number, bool or null) so ToString gives valid JSON; and the missing-key
// node that a read of an absent key or index returns, which equals null until something is written
// into it and then creates the real value in its parent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONData : JSONNode
    {
        enum Kind { String, Number, Bool, Null }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        string text;
        Kind kind;

        JSONData(string text, Kind kind) { this.text = text; this.kind = kind; }

        /// <summary>A string value (quoted in ToString even when it looks like a number); a null
        /// string gives a JSON null.</summary>
        public JSONData(string value) : this(value ?? "", value is null ? Kind.Null : Kind.String) { }
        public JSONData(int value) : this(value.ToString(Inv), Kind.Number) { }
        public JSONData(long value) : this(value.ToString(Inv), Kind.Number) { }
        public JSONData(bool value) : this(value ? "true" : "false", Kind.Bool) { }
        // NaN and infinities have no JSON number form, so they are kept as strings.
        public JSONData(float value)
            : this(value.ToString(Inv), float.IsNaN(value) || float.IsInfinity(value) ? Kind.String : Kind.Number) { }
        public JSONData(double value)
            : this(value.ToString(Inv), double.IsNaN(value) || double.IsInfinity(value) ? Kind.String : Kind.Number) { }

        internal static JSONData MakeNumber(string raw) { return new JSONData(raw, Kind.Number); }
        internal static JSONData MakeNull() { return new JSONData("", Kind.Null); }

        public override string Value { get { return text; } }

        internal override void Assign(JSONData data) { text = data.text; kind = data.kind; }
        internal override bool IsNullLike { get { return kind == Kind.Null; } }
        internal bool SameAs(JSONData other) { return kind == other.kind && text == other.text; }

        internal override void Write(StringBuilder sb)
        {
            if (kind == Kind.String) WriteString(sb, text);
            else if (kind == Kind.Null) sb.Append("null");
            else sb.Append(text);
        }
    }

    /// <summary>What reading an absent key (or index, or a JSON null) returns. It reads as nothing
    /// (== null, Value "", As* 0/false, Count 0). Writing into it (an indexer set, Add, an As* or
    /// Value set) creates the container or scalar in the parent, and from then on it forwards to
    /// it. Without a parent (a key read on a scalar, say) writing throws.</summary>
    sealed class JSONMissing : JSONNode
    {
        readonly JSONNode parent;
        readonly string key;   // the key in the parent, or null
        readonly int index;    // the index in the parent when key is null; -1 = append
        JSONNode real;

        internal JSONMissing(JSONNode parent, string key, int index) { this.parent = parent; this.key = key; this.index = index; }

        /// <summary>The real node once it exists (created here or by someone else), else null.</summary>
        JSONNode Real
        {
            get
            {
                if (real is null && !(parent is null))
                    real = key != null ? parent.Peek(key) : index >= 0 ? parent.Peek(index) : null;
                return real;
            }
        }

        T Ensure<T>() where T : JSONNode, new()
        {
            JSONNode r = Real;
            if (!(r is null) && !r.IsNullLike) return r as T ?? throw new InvalidOperationException(
                "SimpleJSON: the value at this key is a " + r.KindName + " node, not a " + typeof(T).Name);
            T made = new T();
            Attach(made);
            return made;
        }

        void Attach(JSONNode value)
        {
            if (parent is null)
                throw new InvalidOperationException("SimpleJSON: cannot write into a missing node that has no parent");
            if (key != null) parent[key] = value;
            else if (index >= 0) parent[index] = value;
            else parent.Add(value);
            real = value;
        }

        public override JSONNode this[string k]
        {
            get { JSONNode r = Real; return r is null ? new JSONMissing(this, k, -1) : r[k]; }
            set { Ensure<JSONClass>()[k] = value; }
        }

        public override JSONNode this[int i]
        {
            get { JSONNode r = Real; return r is null ? new JSONMissing(this, null, i) : r[i]; }
            set { Ensure<JSONArray>()[i] = value; }
        }

        public override int Count { get { JSONNode r = Real; return r is null ? 0 : r.Count; } }
        public override void Add(JSONNode item) { Ensure<JSONArray>().Add(item); }
        public override void Add(string k, JSONNode item) { Ensure<JSONClass>().Add(k, item); }
        public override JSONNode Remove(string k) { JSONNode r = Real; return r is null ? null : r.Remove(k); }
        public override JSONNode Remove(int i) { JSONNode r = Real; return r is null ? null : r.Remove(i); }
        public override JSONNode Remove(JSONNode n) { JSONNode r = Real; return r is null ? null : r.Remove(n); }
        public override bool HasKey(string k) { JSONNode r = Real; return !(r is null) && r.HasKey(k); }
        public override List<JSONNode> Children { get { JSONNode r = Real; return r is null ? new List<JSONNode>() : r.Children; } }
        public override JSONArray AsArray { get { return Real as JSONArray; } }
        public override JSONClass AsObject { get { return Real as JSONClass; } }

        public override string Value { get { JSONNode r = Real; return r is null ? "" : r.Value; } }

        internal override void Assign(JSONData data) { JSONNode r = Real; if (r is null) Attach(data); else r.Assign(data); }

        internal override bool IsNullLike { get { JSONNode r = Real; return r is null || r.IsNullLike; } }
        internal override JSONNode Self { get { return Real ?? this; } }
        internal override JSONNode Peek(string k) { JSONNode r = Real; return r is null ? null : r.Peek(k); }
        internal override JSONNode Peek(int i) { JSONNode r = Real; return r is null ? null : r.Peek(i); }
        internal override string KindName { get { JSONNode r = Real; return r is null ? "missing" : r.KindName; } }

        internal override void Write(StringBuilder sb) { JSONNode r = Real; if (r is null) sb.Append("null"); else r.Write(sb); }
    }
}
