// Stand-in for the SimpleJSON library's base (outside code, not in this repository): JSONNode and its enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
    public enum JSONNodeType { Array, Object, String, Number, NullValue, Boolean, None }

    public enum JSONTextMode { Compact, Indent }

    // Base of every node. Reads on the wrong kind of node give null/0/empty; writes that the
    // node cannot hold throw InvalidOperationException.
    public abstract class JSONNode
    {
        public abstract JSONNodeType Tag { get; }

        public virtual bool IsObject => Tag == JSONNodeType.Object;
        public virtual bool IsArray => Tag == JSONNodeType.Array;
        public virtual bool IsString => Tag == JSONNodeType.String;
        public virtual bool IsNumber => Tag == JSONNodeType.Number;
        public virtual bool IsBoolean => Tag == JSONNodeType.Boolean;
        public virtual bool IsNull => Tag == JSONNodeType.NullValue;

        public virtual JSONNode this[string aKey]
        {
            get => null;
            set => throw NotAContainer();
        }

        public virtual JSONNode this[int aIndex]
        {
            get => null;
            set => throw NotAContainer();
        }

        public virtual int Count => 0;

        public virtual void Add(string aKey, JSONNode aItem) => throw NotAContainer();
        public virtual void Add(JSONNode aItem) => Add(null, aItem);

        public virtual JSONNode Remove(string aKey) => null;
        public virtual JSONNode Remove(int aIndex) => null;
        public virtual JSONNode Remove(JSONNode aNode) => null;

        public virtual IEnumerable<JSONNode> Children => Enumerable.Empty<JSONNode>();

        // Text of a string, number or bool; null for JSON null; empty for containers.
        public virtual string Value
        {
            get => "";
            set => throw new InvalidOperationException("A JSON " + Tag + " has no settable Value.");
        }

        public virtual double AsDouble =>
            double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0.0;
        public virtual float AsFloat => (float)AsDouble;
        public virtual int AsInt => (int)AsDouble;
        public virtual bool AsBool => bool.TryParse(Value, out bool b) ? b : AsDouble != 0.0;
        public JSONArray AsArray => this as JSONArray;
        public JSONObject AsObject => this as JSONObject;

        public override string ToString()
        {
            var sb = new StringBuilder();
            WriteToStringBuilder(sb, 0, 0, JSONTextMode.Compact);
            return sb.ToString();
        }

        public string ToString(int aIndentInc)
        {
            var sb = new StringBuilder();
            WriteToStringBuilder(sb, 0, aIndentInc, JSONTextMode.Indent);
            return sb.ToString();
        }

        internal abstract void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode);

        // Binary form: one tag byte (JSONObject uses 2) followed by the payload. There is no reader.
        public virtual void Serialize(BinaryWriter aWriter) =>
            throw new NotSupportedException("A JSON " + Tag + " cannot be serialized.");

        public static JSONNode Parse(string aJSON) => JSONParser.Parse(aJSON);

        internal static string Escape(string aText)
        {
            var sb = new StringBuilder(aText.Length + 2);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("X4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        private InvalidOperationException NotAContainer() =>
            new InvalidOperationException("A JSON " + Tag + " cannot hold child nodes.");

        public static implicit operator JSONNode(string s) => s == null ? new JSONNull() : new JSONString(s);
        public static implicit operator JSONNode(double n) => new JSONNumber(n);
        public static implicit operator JSONNode(float n) => new JSONNumber(n);
        public static implicit operator JSONNode(int n) => new JSONNumber(n);
        public static implicit operator JSONNode(bool b) => new JSONBool(b);

        public static implicit operator string(JSONNode d) => d?.Value;
        public static implicit operator double(JSONNode d) => d == null ? 0.0 : d.AsDouble;
        public static implicit operator float(JSONNode d) => d == null ? 0f : d.AsFloat;
        public static implicit operator int(JSONNode d) => d == null ? 0 : d.AsInt;
        public static implicit operator bool(JSONNode d) => d != null && d.AsBool;
    }
}
