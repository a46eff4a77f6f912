// Stand-in for the NGUI UI library: Localization (the game's Resources/Localization.csv, read once,
// keys answered in the current language) and NGUIText (text alignment).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string mLanguage = "English";
    static Dictionary<string, string[]> mTable;
    static string[] mLanguages;
    static string mLoadedFrom;

    // The current language: a column of the table's header. An unknown language reads the first
    // column.
    public static string language
    {
        get { return mLanguage; }
        set { mLanguage = string.IsNullOrEmpty(value) ? "English" : value; }
    }

    // The text of the key in the current language; a key the table lacks answers itself.
    public static string Get(string key)
    {
        if (key == null) return null;
        string text;
        return TryGet(key, out text) ? text : key;
    }

    // The text of the key with {0}, {1}... filled from the arguments.
    public static string Get(string key, params object[] args)
    {
        string text = Get(key);
        if (text == null || args == null || args.Length == 0) return text;
        try
        {
            return string.Format(text, args);
        }
        catch (System.FormatException)
        {
            Debug.LogError("Localization: bad format for key " + key + ": " + text);
            return text;
        }
    }

    public static bool Exists(string key)
    {
        string text;
        return key != null && TryGet(key, out text);
    }

    static bool TryGet(string key, out string text)
    {
        text = null;
        Load();
        string[] row;
        if (!mTable.TryGetValue(key, out row)) return false;
        int column = System.Array.IndexOf(mLanguages, mLanguage);
        if (column < 0) column = 0;
        text = column < row.Length ? row[column] : null;
        if (string.IsNullOrEmpty(text) && row.Length > 0) text = row[0];
        return text != null;
    }

    // Reads the table the first time a key is asked for, and again if the Resources folder changes.
    static void Load()
    {
        if (mTable != null && mLoadedFrom == Resources.Folder) return;
        mLoadedFrom = Resources.Folder;
        mTable = new Dictionary<string, string[]>();
        mLanguages = new string[0];
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset == null || string.IsNullOrEmpty(asset.text)) return;
        List<List<string>> rows = ParseCsv(asset.text);
        if (rows.Count == 0) return;
        List<string> header = rows[0];
        mLanguages = header.GetRange(1, header.Count - 1).ToArray();
        for (int i = 1; i < rows.Count; i++)
        {
            List<string> row = rows[i];
            if (row.Count == 0 || string.IsNullOrEmpty(row[0].Trim())) continue;
            mTable[row[0].Trim()] = row.GetRange(1, row.Count - 1).ToArray();
        }
    }

    // CSV: fields split by commas, a quoted field may hold commas, line breaks and "" for a quote.
    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        bool any = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else if (c == '"') quoted = false;
                else field.Append(c);
                continue;
            }
            if (c == '"') { quoted = true; any = true; }
            else if (c == ',') { row.Add(field.ToString()); field.Length = 0; any = true; }
            else if (c == '\r') { }
            else if (c == '\n')
            {
                if (any || field.Length > 0) row.Add(field.ToString());
                if (row.Count > 0) rows.Add(row);
                row = new List<string>();
                field.Length = 0;
                any = false;
            }
            else { field.Append(c); any = true; }
        }
        if (any || field.Length > 0) row.Add(field.ToString());
        if (row.Count > 0) rows.Add(row);
        return rows;
    }
}

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
    }
}
