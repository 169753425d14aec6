/*
 * A write-only JSON model used to serialize analytics events. Nodes are built with Add and turned
 * into text with ToString, which always writes compact form. JSONObject and JSONArray hold child
 * nodes and write them recursively through WriteToStringBuilder. String, number and null nodes
 * write themselves, with strings passing through Escape. The equality operator treats null
 * references, JSONNull and JSONLazyCreator alike.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Garnodor.Analytics
{
public enum JSONTextMode
{
    Compact,
    Indent
}

/// <summary>
/// The main JSON node and everything else you need to access or generate JSON. 
/// Since SimpleJSON prefixes all classes, it should not clash with your project.
/// </summary>
public abstract class JSONNode
{
    public static bool forceASCII;

    #region common interface

    /// <summary>
    /// The base ignores the item; only JSONObject and JSONArray store anything.
    /// </summary>
    public virtual void Add(string aKey, JSONNode aItem)
    {
    }

	/// <summary>
	/// Keyless add: JSONObject turns the empty key into a fresh Guid string, and JSONArray ignores
	/// keys anyway.
	/// </summary>
	public virtual void Add(JSONNode aItem)
	{
		this.Add("", aItem);
	}


    #endregion common interface

    #region operators

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        this.WriteToStringBuilder(sb, 0, 0, JSONTextMode.Compact);
        return sb.ToString();
    }

    /// <summary>
    /// Null references, JSONNull and JSONLazyCreator all count as null and equal each other;
    /// otherwise equality is by reference through Equals. For example, JSONNull.CreateOrGet() ==
    /// null is true.
    /// </summary>
    public static bool operator ==(JSONNode a, object b)
    {
        if (ReferenceEquals(a, b))
            return true;
        bool aIsNull = a is JSONNull || ReferenceEquals(a, null) || a is JSONLazyCreator;
        bool bIsNull = b is JSONNull || ReferenceEquals(b, null) || b is JSONLazyCreator;
        if (aIsNull && bIsNull)
            return true;
        return !aIsNull && a.Equals(b);
    }

    public static bool operator !=(JSONNode a, object b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return ReferenceEquals(this, obj);
    }

    // Hashing algorithms requires an implementation of Equals and GetHashCode together
    // Stopping compiler warning with masking call to existing GetHashCode implementation
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    #endregion operators

    /// <summary>
    /// One builder per thread, so concurrent Escape calls never share a buffer.
    /// </summary>
    [ThreadStatic]
    private static StringBuilder m_EscapeBuilder;
    internal static StringBuilder EscapeBuilder
    {
        get
        {
            if (m_EscapeBuilder == null)
                m_EscapeBuilder = new StringBuilder();
            return m_EscapeBuilder;
        }
    }
    internal static string Escape(string aText)
    {
        var sb = EscapeBuilder;
        sb.Length = 0;
        if (sb.Capacity < aText.Length + aText.Length / 10)
            sb.Capacity = aText.Length + aText.Length / 10;
        foreach (char c in aText)
        {
            switch (c)
            {
                case '\\':
                    sb.Append("\\\\");
                    break;
                case '\"':
                    sb.Append("\\\"");
                    break;
                case '\n':
                    sb.Append("\\n");
                    break;
                case '\r':
                    sb.Append("\\r");
                    break;
                case '\t':
                    sb.Append("\\t");
                    break;
                case '\b':
                    sb.Append("\\b");
                    break;
                case '\f':
                    sb.Append("\\f");
                    break;
                default:
                    if (c < ' ' || (forceASCII && c > 127))
                    {
                        ushort val = c;
                        sb.Append("\\u").Append(val.ToString("X4"));
                    }
                    else
                        sb.Append(c);
                    break;
            }
        }
        string result = sb.ToString();
        sb.Length = 0;
        return result;
    }
    
    internal abstract void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode);
}
// End of JSONNode

#region Nodes

/* * * * *
 * JSONArray
 * * * * */
public class JSONArray : JSONNode
{
    private bool inline = false;
        /// <summary>
        /// The key is ignored; items keep insertion order, and null becomes the shared JSONNull.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null)
                aItem = JSONNull.CreateOrGet();
            m_List.Add(aItem);
        }
    	private List<JSONNode> m_List = new List<JSONNode>();

        /// <summary>
        /// In Indent mode each element goes on its own line, indented by aIndent plus aIndentInc,
        /// and the closing bracket returns to aIndent. Setting inline forces compact output for
        /// this subtree.
        /// </summary>
        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('[');
            int count = m_List.Count;
            if (inline)
                aMode = JSONTextMode.Compact;
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                    aSB.Append(',');
                if (aMode == JSONTextMode.Indent)
                    aSB.AppendLine();

                if (aMode == JSONTextMode.Indent)
                    aSB.Append(' ', aIndent + aIndentInc);
                m_List[i].WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
            }
            if (aMode == JSONTextMode.Indent)
                aSB.AppendLine().Append(' ', aIndent);
            aSB.Append(']');
        }
}
// End of JSONArray

/* * * * *
 * JSONObject
 * * * * */
public class JSONObject : JSONNode
{
    private bool inline = false;
        /// <summary>
        /// A null item becomes JSONNull. An existing key has its value replaced, which is how later
        /// event sources override earlier ones, and a null or empty key gets a new Guid as its key.
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null)
                aItem = JSONNull.CreateOrGet();
    
            if (!string.IsNullOrEmpty(aKey))
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            }
            else
                m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }
    	private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        /// <summary>
        /// Pairs are written in the dictionary's enumeration order with escaped keys; Indent mode
        /// puts each pair on its own line and uses " : " as separator.
        /// </summary>
        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('{');
            bool first = true;
            if (inline)
                aMode = JSONTextMode.Compact;
            foreach (var k in m_Dict)
            {
                if (!first)
                    aSB.Append(',');
                first = false;
                if (aMode == JSONTextMode.Indent)
                    aSB.AppendLine();
                if (aMode == JSONTextMode.Indent)
                    aSB.Append(' ', aIndent + aIndentInc);
                aSB.Append('\"').Append(Escape(k.Key)).Append('\"');
                if (aMode == JSONTextMode.Compact)
                    aSB.Append(':');
                else
                    aSB.Append(" : ");
                k.Value.WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
            }
            if (aMode == JSONTextMode.Indent)
                aSB.AppendLine().Append(' ', aIndent);
            aSB.Append('}');
        }

}
// End of JSONObject

/* * * * *
 * JSONString
 * * * * */
public class JSONString : JSONNode
{
    private string m_Data;

    public JSONString(string aData)
    {
        m_Data = aData;
    }

    /// <summary>
    /// The text is escaped and quoted, so a"b is written as "a\"b".
    /// </summary>
    internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
    {
        aSB.Append('\"').Append(Escape(m_Data)).Append('\"');
    }
}
// End of JSONString

/* * * * *
 * JSONNumber
 * * * * */
public class JSONNumber : JSONNode
{
    /// <summary>
    /// Every number is held as a double, so long and decimal values are converted before they get
    /// here.
    /// </summary>
    private double m_Data;

    public JSONNumber(double aData)
    {
        m_Data = aData;
    }

    /// <summary>
    /// Written with '.' whatever the current culture.
    /// </summary>
    internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
    {
        aSB.Append(m_Data.ToString("R", CultureInfo.InvariantCulture));
    }
}
// End of JSONNumber

/* * * * *
 * JSONNull
 * * * * */
public class JSONNull : JSONNode
{
    /// <summary>
    /// The one shared instance that CreateOrGet hands out.
    /// </summary>
    private static readonly JSONNull m_StaticInstance = new JSONNull();

    public static JSONNull CreateOrGet()
    {
        return m_StaticInstance;
    }

    internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
    {
        aSB.Append("null");
    }
}
// End of JSONNull

/// <summary>
/// Stands for a value that is not there yet; JSONNode's == counts it as null.
/// </summary>
internal class JSONLazyCreator : JSONNode
{
    internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
    {
        aSB.Append("null");
    }
}
// End of JSONLazyCreator

#endregion Nodes
}
