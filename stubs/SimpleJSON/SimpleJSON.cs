// Stand-in for SimpleJSON (JSON library): a tree of nodes with string and int indexers that get and set (reading
// a missing entry gives a placeholder that creates it when written, as SimpleJSON does), number and array views,
// and compact writing back to text; JSON.Parse hands the parsing to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        public virtual JSONNode this[int aIndex] { get => null; set { } }
        public virtual JSONNode this[string aKey] { get => null; set { } }
        public virtual string Value { get => ""; set { } }
        public virtual int Count => 0;
        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual void Add(JSONNode aItem) => Add("", aItem);

        public virtual double AsDouble
        {
            get => double.TryParse(Value, NumberStyles.Float, Inv, out var v) ? v : 0.0;
            set => Value = value.ToString(Inv);
        }
        public virtual int AsInt { get => (int)AsDouble; set => AsDouble = value; }
        public virtual float AsFloat { get => (float)AsDouble; set => AsDouble = value; }
        public virtual bool AsBool { get => bool.TryParse(Value, out var v) ? v : !string.IsNullOrEmpty(Value); set => Value = value ? "true" : "false"; }
        public virtual JSONArray AsArray => this as JSONArray;
        public virtual JSONObject AsObject => this as JSONObject;

        internal abstract void Write(StringBuilder sb);
        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }

        public static JSONNode Parse(string aJSON) => JSON.Parse(aJSON);

        public static implicit operator JSONNode(string s) => s == null ? JSONNull.CreateOrGet() : new JSONString(s);
        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;
        static bool IsNullish(object o) => o is null || o is JSONNull || o is JSONLazyCreator;
        public static bool operator ==(JSONNode a, object b) => ReferenceEquals(a, b) || IsNullish(a) && IsNullish(b);
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => base.GetHashCode();

        internal static string Escape(string s)
        {
            var sb = new StringBuilder(s.Length + 2);
            foreach (char c in s)
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default: if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("X4")); else sb.Append(c); break;
                }
            return sb.ToString();
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();
        public override JSONArray AsArray => this;
        public override int Count => list.Count;
        public override JSONNode this[int aIndex]
        {
            get => aIndex < 0 || aIndex >= list.Count ? new JSONLazyCreator(this) : list[aIndex];
            set { value ??= JSONNull.CreateOrGet(); if (aIndex < 0 || aIndex >= list.Count) list.Add(value); else list[aIndex] = value; }
        }
        public override JSONNode this[string aKey] { get => new JSONLazyCreator(this); set => list.Add(value ?? JSONNull.CreateOrGet()); }
        public override void Add(string aKey, JSONNode aItem) => list.Add(aItem ?? JSONNull.CreateOrGet());
        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); list[i].Write(sb); }
            sb.Append(']');
        }
    }

    public class JSONObject : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();
        public override JSONObject AsObject => this;
        public override int Count => items.Count;
        int Find(string key) => items.FindIndex(p => p.Key == key);
        public override JSONNode this[string aKey]
        {
            get { int i = Find(aKey); return i >= 0 ? items[i].Value : new JSONLazyCreator(this, aKey); }
            set => Add(aKey, value);
        }
        public override JSONNode this[int aIndex]
        {
            get => aIndex < 0 || aIndex >= items.Count ? null : items[aIndex].Value;
            set { if (aIndex >= 0 && aIndex < items.Count) items[aIndex] = new KeyValuePair<string, JSONNode>(items[aIndex].Key, value ?? JSONNull.CreateOrGet()); }
        }
        public override void Add(string aKey, JSONNode aItem)
        {
            aItem ??= JSONNull.CreateOrGet();
            aKey ??= Guid.NewGuid().ToString();
            int i = Find(aKey);
            if (i >= 0) items[i] = new KeyValuePair<string, JSONNode>(aKey, aItem); else items.Add(new KeyValuePair<string, JSONNode>(aKey, aItem));
        }
        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append('"').Append(Escape(items[i].Key)).Append("\":");
                items[i].Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONString : JSONNode
    {
        string data;
        public JSONString(string aData) { data = aData; }
        public override string Value { get => data; set => data = value; }
        internal override void Write(StringBuilder sb) => sb.Append('"').Append(Escape(data)).Append('"');
    }

    public class JSONNumber : JSONNode
    {
        double data;
        public JSONNumber(double aData) { data = aData; }
        public override string Value { get => data.ToString(CultureInfo.InvariantCulture); set { if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) data = v; } }
        public override double AsDouble { get => data; set => data = value; }
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONBool : JSONNode
    {
        bool data;
        public JSONBool(bool aData) { data = aData; }
        public override string Value { get => data ? "true" : "false"; set { if (bool.TryParse(value, out var v)) data = v; } }
        public override bool AsBool { get => data; set => data = value; }
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONNull : JSONNode
    {
        static readonly JSONNull instance = new JSONNull();
        public static JSONNull CreateOrGet() => instance;
        public override string Value { get => "null"; set { } }
        public override bool AsBool { get => false; set { } }
        internal override void Write(StringBuilder sb) => sb.Append("null");
    }

    // A missing entry read through an indexer: equals null, and writing to it creates it in its parent.
    internal class JSONLazyCreator : JSONNode
    {
        JSONNode node;
        readonly string key;
        public JSONLazyCreator(JSONNode aNode, string aKey = null) { node = aNode; key = aKey; }

        T Set<T>(T aVal) where T : JSONNode
        {
            if (node is not null) { if (key == null) node.Add(aVal); else node.Add(key, aVal); }
            node = null;
            return aVal;
        }
        public override JSONNode this[int aIndex] { get => new JSONLazyCreator(this); set { var a = new JSONArray(); a.Add(value); Set(a); } }
        public override JSONNode this[string aKey] { get => new JSONLazyCreator(this, aKey); set { var o = new JSONObject(); o.Add(aKey, value); Set(o); } }
        public override void Add(JSONNode aItem) { var a = new JSONArray(); a.Add(aItem); Set(a); }
        public override void Add(string aKey, JSONNode aItem) { var o = new JSONObject(); o.Add(aKey, aItem); Set(o); }
        public override string Value { get => ""; set => Set(new JSONString(value)); }
        public override double AsDouble { get { Set(new JSONNumber(0)); return 0; } set => Set(new JSONNumber(value)); }
        public override int AsInt { get { Set(new JSONNumber(0)); return 0; } set => Set(new JSONNumber(value)); }
        public override float AsFloat { get { Set(new JSONNumber(0)); return 0; } set => Set(new JSONNumber(value)); }
        public override bool AsBool { get { Set(new JSONBool(false)); return false; } set => Set(new JSONBool(value)); }
        public override JSONArray AsArray => Set(new JSONArray());
        public override JSONObject AsObject => Set(new JSONObject());
        internal override void Write(StringBuilder sb) => sb.Append("null");
    }

    public static class JSON
    {
        static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        /// <summary>
        /// Malformed text throws System.Text.Json's JsonException, whereas SimpleJSON's own parser
        /// accepts looser input, such as unquoted values.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            using var doc = JsonDocument.Parse(aJSON, Options);
            return From(doc.RootElement);
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JSONObject();
                    foreach (var p in e.EnumerateObject()) o.Add(p.Name, From(p.Value));
                    return o;
                case JsonValueKind.Array:
                    var a = new JSONArray();
                    foreach (var x in e.EnumerateArray()) a.Add(From(x));
                    return a;
                case JsonValueKind.String: return new JSONString(e.GetString());
                case JsonValueKind.Number: return new JSONNumber(e.GetDouble());
                case JsonValueKind.True: return new JSONBool(true);
                case JsonValueKind.False: return new JSONBool(false);
                default: return JSONNull.CreateOrGet();
            }
        }
    }
}
