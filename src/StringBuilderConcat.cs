/*
 * Wraps a StringBuilder so code written with string-style `+` appends in place. The implicit
 * conversion lets a StringBuilder be assigned straight to the wrapper.
 */
using System;
using System.Linq;
using System.Text;

public class StringBuilderConcat
{
    public StringBuilderConcat(StringBuilder sb)
    {
        this.StringBuilder = sb;
    }

    public StringBuilder StringBuilder { get; private set; }
    public override string ToString()
    {
        return StringBuilder.ToString();
    }

    #region similar to a string

    public int Length { get { return StringBuilder.Length; } }

    public string ToLower()
    {
        return StringBuilder.ToString().ToLower();
    }

    #endregion

    #region Operators

    public static implicit operator StringBuilderConcat(StringBuilder sb)
    {
        return new StringBuilderConcat(sb);
    }
    /// <summary>
    /// Changes the shared builder and returns the same wrapper, so `w += "x"` appends to the
    /// builder and makes no new string.
    /// </summary>
    public static StringBuilderConcat operator +(StringBuilderConcat sbw, string s)
    {
        sbw.StringBuilder.Append(s);
        return sbw;
    }
    public static StringBuilderConcat operator +(StringBuilderConcat sbw, char s)
    {
        sbw.StringBuilder.Append(s);
        return sbw;
    }
    #endregion
}
