// Stand-in for the SimpleJSON library's base (outside code, not in this repository): the nodes JSONClasses.cs lacks.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNodeType Tag => JSONNodeType.Array;

        // Out-of-range reads give null; out-of-range writes append.
        public override JSONNode this[int aIndex]
        {
            get => aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : null;
            set
            {
                value ??= new JSONNull();
                if (aIndex >= 0 && aIndex < m_List.Count) m_List[aIndex] = value;
                else m_List.Add(value);
            }
        }

        public override int Count => m_List.Count;

        // The key is ignored: arrays only append.
        public override void Add(string aKey, JSONNode aItem) => m_List.Add(aItem ?? new JSONNull());

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_List.Count) return null;
            JSONNode removed = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return removed;
        }

        public override JSONNode Remove(JSONNode aNode) => m_List.Remove(aNode) ? aNode : null;

        public override IEnumerable<JSONNode> Children => m_List;
        public IEnumerator<JSONNode> GetEnumerator() => m_List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => m_List.GetEnumerator();

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)1);
            aWriter.Write(m_List.Count);
            foreach (JSONNode n in m_List) n.Serialize(aWriter);
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0) aSB.Append(',');
                if (aMode == JSONTextMode.Indent) aSB.AppendLine().Append(' ', aIndent + aIndentInc);
                m_List[i].WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
            }
            if (aMode == JSONTextMode.Indent && m_List.Count > 0) aSB.AppendLine().Append(' ', aIndent);
            aSB.Append(']');
        }
    }

    public class JSONString : JSONNode
    {
        private string m_Data;

        public JSONString(string aData) { m_Data = aData ?? ""; }

        public override JSONNodeType Tag => JSONNodeType.String;

        public override string Value
        {
            get => m_Data;
            set => m_Data = value ?? "";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)3);
            aWriter.Write(m_Data);
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode) =>
            aSB.Append('"').Append(Escape(m_Data)).Append('"');
    }

    public class JSONNumber : JSONNode
    {
        private double m_Data;

        public JSONNumber(double aData) { m_Data = aData; }

        public override JSONNodeType Tag => JSONNodeType.Number;

        public override string Value
        {
            get => m_Data.ToString("R", CultureInfo.InvariantCulture);
            set
            {
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) m_Data = d;
            }
        }

        public override double AsDouble => m_Data;

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)4);
            aWriter.Write(m_Data);
        }

        // JSON has no NaN or Infinity; those are written as null.
        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode) =>
            aSB.Append(double.IsFinite(m_Data) ? Value : "null");
    }

    public class JSONBool : JSONNode
    {
        private bool m_Data;

        public JSONBool(bool aData) { m_Data = aData; }

        public override JSONNodeType Tag => JSONNodeType.Boolean;

        public override string Value
        {
            get => m_Data ? "true" : "false";
            set
            {
                if (bool.TryParse(value, out bool b)) m_Data = b;
            }
        }

        public override bool AsBool => m_Data;
        public override double AsDouble => m_Data ? 1.0 : 0.0;

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)5);
            aWriter.Write(m_Data);
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode) =>
            aSB.Append(Value);
    }

    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag => JSONNodeType.NullValue;

        public override string Value
        {
            get => null;
            set { }
        }

        public override void Serialize(BinaryWriter aWriter) => aWriter.Write((byte)6);

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode) =>
            aSB.Append("null");
    }

    // Returned for a missing key. Reads give empty results; the first write stores a real node
    // under the key in the parent (an object for key writes, an array for index writes/Add(item),
    // a value for Value writes) and later writes through this creator go to that node.
    public class JSONLazyCreator : JSONNode
    {
        private readonly JSONNode m_Parent;
        private readonly string m_Key;
        private JSONNode m_Made;

        public JSONLazyCreator(JSONNode aParent, string aKey)
        {
            m_Parent = aParent;
            m_Key = aKey;
        }

        public override JSONNodeType Tag => JSONNodeType.None;

        private JSONNode Make(JSONNode aNode)
        {
            if (m_Made == null)
            {
                m_Made = aNode;
                m_Parent[m_Key] = aNode;
            }
            return m_Made;
        }

        public override JSONNode this[string aKey]
        {
            get => m_Made != null ? m_Made[aKey] : new JSONLazyCreator(this, aKey);
            set => Make(new JSONObject())[aKey] = value;
        }

        public override JSONNode this[int aIndex]
        {
            get => m_Made?[aIndex];
            set => Make(new JSONArray())[aIndex] = value;
        }

        public override int Count => m_Made?.Count ?? 0;

        public override void Add(string aKey, JSONNode aItem) => Make(new JSONObject()).Add(aKey, aItem);
        public override void Add(JSONNode aItem) => Make(new JSONArray()).Add(aItem);

        public override string Value
        {
            get => m_Made?.Value;
            set
            {
                m_Made = new JSONString(value);
                m_Parent[m_Key] = m_Made;
            }
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            if (m_Made != null) m_Made.WriteToStringBuilder(aSB, aIndent, aIndentInc, aMode);
            else aSB.Append("null");
        }
    }
}
