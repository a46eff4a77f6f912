/*
 * Adds string-like helpers to StringBuilder that work in place and return the same builder.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public static class StringBuilderExtension
{

    public static string Substring(this StringBuilder sb, int startIndex, int length)
    {
        return sb.ToString(startIndex, length);
    }

    /// <summary>
    /// The index moves forward only when nothing is removed, so runs of the char are all caught.
    /// For example, removing 'a' from "aab" leaves "b".
    /// </summary>
    public static StringBuilder Remove(this StringBuilder sb, char ch)
    {
        for (var i = 0; i < sb.Length;)
            if (sb[i] == ch) sb.Remove(i, 1);
            else ++i;
        return sb;

    }

    public static StringBuilder RemoveFromEnd(this StringBuilder sb, int num)
    {
        return sb.Remove(sb.Length - num, num);
    }

    /// <summary>
    /// Setting Length to 0 empties the builder but keeps the same instance.
    /// </summary>
    public static void Clear(this StringBuilder sb)
    {
        sb.Length = 0;
    }

    /// <summary>
    /// LTrim, RTrim and Trim strip only the space character ' ', not tabs or newlines.
    /// </summary>
    public static StringBuilder LTrim(this StringBuilder sb)
    {
        int length = sb.Length;
        if (length > 0)
        {
            int startIndex = 0;
            while (startIndex < length && sb[startIndex] == ' ') { startIndex++; }
            if (startIndex > 0) { sb.Remove(0, startIndex); }
        }
        return sb;
    }

    public static StringBuilder RTrim(this StringBuilder sb)
    {
        int length = sb.Length;
        if (length > 0)
        {
            int i = length;
            for (int index = i - 1; index > -1 && sb[index] == ' '; index--) { i--; }
            if (i < length) { sb.Remove(i, length - i); }
        }
        return sb;
    }

    public static StringBuilder Trim(this StringBuilder sb)
    {
        int length = sb.Length;
        if (length > 0)
        {
            int startIndex = 0;
            while (startIndex < length && sb[startIndex] == ' ') { startIndex++; }
            if (startIndex > 0)
            {
                sb.Remove(0, startIndex);
                // Length is read again after the front is cut, so the trailing scan uses the new
                // end. For "  ab  ", two characters go from the front, leaving length 4, and then
                // two from the back, leaving "ab".
                length = sb.Length;
            }

            int i = length;
            for (int index = i - 1; index > -1 && sb[index] == ' '; index--) { i--; }
            if (i < length) { sb.Remove(i, length - i); }
        }
        return sb;
    }


    public static int IndexOf(this StringBuilder sb, char value)
    {
        return sb.IndexOf(value, 0);
    }

    public static int IndexOf(this StringBuilder sb, char value, int startIndex)
    {
        int ret = -1;
        for (int i = startIndex; i < sb.Length; i++)
        {
            if (sb[i] == value)
            {
                ret = i;
                break;
            }
        }

        return ret;
    }

    public static int IndexOf(this StringBuilder sb, string value)
    {
        return sb.IndexOf(value, 0, false);
    }

    public static int IndexOf(this StringBuilder sb, string value, int startIndex)
    {
        return sb.IndexOf(value, startIndex, false);
    }

    public static int IndexOf(this StringBuilder sb, string value, bool ignoreCase)
    {
        return sb.IndexOf(value, 0, ignoreCase);
    }

    /// <summary>
    /// The last start tried is sbLen - valLen, so the inner compare stays within the builder. For
    /// example, "abcab" searched for "ab" from index 1 returns 3. With ignoreCase, each character
    /// pair is compared after Char.ToLower.
    /// </summary>
    public static int IndexOf(this StringBuilder sb, string value, int startIndex, bool ignoreCase)
    {
        int i;
        int valLen = value.Length;
        int sbLen = sb.Length;

        if (!ignoreCase)
        {
            int apprCountNoIgnoreCase = sbLen - valLen + 1;
            for (int index = startIndex; index < apprCountNoIgnoreCase; index++)
            {
                if (sb[index] == value[0])
                {
                    for (i = 1; i < valLen && sb[index + i] == value[i]; i++) { }
                    if (i == valLen) { return index; }
                }
            }
        }
        else
        {
            int apprCountIgnoreCase = sbLen - valLen + 1;
            for (int index = startIndex; index < apprCountIgnoreCase; index++)
            {
                if (Char.ToLower(sb[index]) == Char.ToLower(value[0]))
                {
                    for (i = 1; i < valLen && Char.ToLower(sb[index + i]) == Char.ToLower(value[i]); i++) { }
                    if (i == valLen) { return index; }
                }
            }
        }

        return -1;
    }

    public static bool StartsWith(this StringBuilder sb, string value)
    {
        return sb.StartsWith(value, 0, false);
    }

    public static bool StartsWith(this StringBuilder sb, string value, bool ignoreCase)
    {
        return sb.StartsWith(value, 0, ignoreCase);
    }

    /// <summary>
    /// Compares value against the builder starting at startIndex and returns false at the first
    /// differing character.
    /// </summary>
    public static bool StartsWith(this StringBuilder sb, string value, int startIndex, bool ignoreCase)
    {
        int valLen = value.Length;
        int endIndex = startIndex + valLen;

        if (!ignoreCase)
        {
            for (int index = startIndex; index < endIndex; index++)
            {
                if (sb[index] != value[index - startIndex])
                {
                    return false;
                }
            }
        }
        else
        {
            for (int index = startIndex; index < endIndex; index++)
            {
                if (Char.ToLower(sb[index]) != Char.ToLower(value[index - startIndex]))
                {
                    return false;
                }
            }
        }

        return true;
    }
}
