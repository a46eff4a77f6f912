// Stand-in for the SimpleJSON library used by the game: JSONNode, the base of every JSON value.
// It gives the indexers, the As* readers and writers, null comparison (a missing key and a JSON
// null both equal null), the implicit conversions and JSONNode.Parse, which hands the text on to
// System.Text.Json and turns the document into JSONClass / JSONArray / JSONData nodes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // ---- structure: containers override these; a scalar has no children ----

        public virtual JSONNode this[string key]
        {
            get { return new JSONMissing(null, null, -1); }
            set { throw Cannot("set key \"" + key + "\" on"); }
        }
        public virtual JSONNode this[int index]
        {
            get { return new JSONMissing(null, null, -1); }
            set { throw Cannot("set index " + index + " on"); }
        }

        /// <summary>Indexes by the key node's text (a number text indexes an array).</summary>
        public JSONNode this[JSONNode key]
        {
            get { return key is null ? new JSONMissing(null, null, -1) : this[key.Value]; }
            set { if (key is null) throw new ArgumentNullException("key"); this[key.Value] = value; }
        }

        public virtual int Count { get { return 0; } }
        public virtual void Add(JSONNode item) { throw Cannot("add an element to"); }
        public virtual void Add(string key, JSONNode item) { throw Cannot("add key \"" + key + "\" to"); }
        public virtual JSONNode Remove(string key) { return null; }
        public virtual JSONNode Remove(int index) { return null; }
        public virtual JSONNode Remove(JSONNode node) { return null; }
        public virtual bool HasKey(string key) { return false; }

        /// <summary>A copy of the child nodes (object values in key order, or array elements).</summary>
        public virtual List<JSONNode> Children { get { return new List<JSONNode>(); } }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }
        public virtual JSONClass AsObject { get { return this as JSONClass; } }

        // ---- scalar value ----

        /// <summary>The scalar's text; "" for an object, an array, a JSON null or a missing key.
        /// Setting it stores a string.</summary>
        public virtual string Value { get { return ""; } set { Assign(new JSONData(value)); } }

        public string AsString { get { return Value; } set { Assign(new JSONData(value)); } }

        public int AsInt { get { return (int)ReadInteger(int.MinValue, int.MaxValue); } set { Assign(new JSONData(value)); } }
        public long AsLong { get { return ReadInteger(long.MinValue, long.MaxValue); } set { Assign(new JSONData(value)); } }
        public float AsFloat { get { return (float)ReadNumber(); } set { Assign(new JSONData(value)); } }
        public double AsDouble { get { return ReadNumber(); } set { Assign(new JSONData(value)); } }

        /// <summary>"true" (any case) or a non-zero number is true; anything else is false.</summary>
        public bool AsBool
        {
            get
            {
                string v = Value.Trim();
                if (string.Equals(v, "true", StringComparison.OrdinalIgnoreCase)) return true;
                if (string.Equals(v, "false", StringComparison.OrdinalIgnoreCase)) return false;
                double d;
                return double.TryParse(v, NumberStyles.Float, Inv, out d) && d != 0;
            }
            set { Assign(new JSONData(value)); }
        }

        /// <summary>The value as a number: text read with the invariant culture, true = 1, anything
        /// unreadable = 0. Integers read a fractional text truncated, clamped to the type's range.</summary>
        double ReadNumber()
        {
            string v = Value.Trim();
            double d;
            if (double.TryParse(v, NumberStyles.Float, Inv, out d)) return d;
            return string.Equals(v, "true", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
        }

        long ReadInteger(long min, long max)
        {
            long l;
            if (long.TryParse(Value.Trim(), NumberStyles.Integer, Inv, out l)) return Math.Min(Math.Max(l, min), max);
            double d = ReadNumber();
            return double.IsNaN(d) ? 0 : d >= max ? max : d <= min ? min : (long)d;
        }

        // ---- internals the node kinds share ----

        /// <summary>Replaces this scalar's value in place (the As* and Value setters).</summary>
        internal virtual void Assign(JSONData data) { throw Cannot("set a scalar value on"); }

        /// <summary>True for a JSON null and for a missing key that has not been created.</summary>
        internal virtual bool IsNullLike { get { return false; } }

        /// <summary>The node this one stands for (a created missing key gives its real node).</summary>
        internal virtual JSONNode Self { get { return this; } }

        /// <summary>The stored child under key / index, or null when there is none (or a JSON null);
        /// never creates a missing node.</summary>
        internal virtual JSONNode Peek(string key) { return null; }
        internal virtual JSONNode Peek(int index) { return null; }

        internal abstract void Write(StringBuilder sb);

        internal virtual string KindName { get { return "scalar"; } }

        InvalidOperationException Cannot(string what)
        {
            return new InvalidOperationException("SimpleJSON: cannot " + what + " a " + KindName + " node");
        }

        /// <summary>What a container keeps for a value: null and a missing key become JSON null.</summary>
        internal static JSONNode Store(JSONNode value)
        {
            JSONNode s = value is null ? null : value.Self;
            return s is null || s is JSONMissing ? JSONData.MakeNull() : s;
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                int e = "\"\\\n\r\t\b\f".IndexOf(c);
                if (e >= 0) sb.Append('\\').Append("\"\\nrtbf"[e]);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4", Inv));
                else sb.Append(c);
            }
            sb.Append('"');
        }

        /// <summary>Compact JSON text: strings quoted and escaped, numbers/true/false/null bare.
        /// A missing key gives "null".</summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        // ---- parsing ----

        static readonly JsonDocumentOptions ParseOptions = new JsonDocumentOptions
        { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip, MaxDepth = 512 };

        /// <summary>Reads JSON text; throws FormatException (or ArgumentNullException) when it is
        /// not valid JSON.</summary>
        public static JSONNode Parse(string text)
        {
            if (text is null) throw new ArgumentNullException("text");
            try { using (JsonDocument doc = JsonDocument.Parse(text, ParseOptions)) return FromElement(doc.RootElement); }
            catch (JsonException e) { throw new FormatException("SimpleJSON: invalid JSON: " + e.Message, e); }
        }

        static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass o = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = FromElement(p.Value);
                    return o;
                case JsonValueKind.Array:
                    JSONArray a = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) a.Add(FromElement(item));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Number: return JSONData.MakeNumber(e.GetRawText());
                case JsonValueKind.True: return new JSONData(true);
                case JsonValueKind.False: return new JSONData(false);
                default: return JSONData.MakeNull();
            }
        }

        // ---- comparison ----

        /// <summary>A missing key and a JSON null equal null (and each other); scalars equal when
        /// they hold the same kind and text; containers only equal themselves.</summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (!(a is null)) return a.Equals(b);
            JSONNode bn = b as JSONNode;
            return b is null || (!(bn is null) && bn.IsNullLike);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj)
        {
            if (obj is null) return IsNullLike;
            JSONNode other = obj as JSONNode;
            if (other is null) return false;
            if (IsNullLike || other.IsNullLike) return IsNullLike && other.IsNullLike;
            JSONNode x = Self, y = other.Self;
            if (ReferenceEquals(x, y)) return true;
            JSONData dx = x as JSONData, dy = y as JSONData;
            return !(dx is null) && !(dy is null) && dx.SameAs(dy);
        }

        public override int GetHashCode()
        {
            JSONData d = Self as JSONData;
            return IsNullLike ? 0 : d is null ? RuntimeHelpers.GetHashCode(Self) : d.Value.GetHashCode();
        }

        // ---- conversions ----

        public static implicit operator JSONNode(string s) { return s is null ? null : new JSONData(s); }
        public static implicit operator JSONNode(int n) { return new JSONData(n); }
        public static implicit operator JSONNode(long n) { return new JSONData(n); }
        public static implicit operator JSONNode(float n) { return new JSONData(n); }
        public static implicit operator JSONNode(double n) { return new JSONData(n); }
        public static implicit operator JSONNode(bool b) { return new JSONData(b); }

        /// <summary>A scalar gives its text; null, a JSON null or a missing key give null; an object
        /// or array gives its JSON text.</summary>
        public static implicit operator string(JSONNode n)
        {
            return n is null || n.IsNullLike ? null : n.Self is JSONData ? n.Value : n.ToString();
        }
    }
}
