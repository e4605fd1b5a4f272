// Stand-in for NGUI's Localization: texts by key from Resources/Localization.csv (KEY,<language>,<language>...).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    private static Dictionary<string, string[]> texts;
    private static string[] languages;
    private static string current;

    public static string[] knownLanguages { get { Load(); return languages; } }

    public static string language
    {
        get { Load(); return current; }
        set { Load(); if (System.Array.IndexOf(languages, value) >= 0) PlayerPrefs.SetString("Language", current = value); }
    }

    /// <summary>The text of key in the current language; the key itself where there is none.</summary>
    public static string Get(string key)
    {
        Load();
        int index = System.Array.IndexOf(languages, current);
        if (key != null && texts.TryGetValue(key, out string[] row) && index >= 0 && index < row.Length && row[index] != string.Empty)
            return row[index];
        return key;
    }

    private static void Load()
    {
        if (texts != null) return;
        texts = new Dictionary<string, string[]>();
        languages = new string[0];
        var asset = Resources.Load("Localization") as TextAsset;
        if (asset == null) return;
        var rows = ParseCsv(asset.text);
        if (rows.Count == 0) return;
        languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
        current = PlayerPrefs.GetString("Language", languages.Length > 0 ? languages[0] : null);
        for (int i = 1; i < rows.Count; i++)
            if (rows[i].Count > 1) texts[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
    }

    private static List<List<string>> ParseCsv(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                else if (c == '"') quoted = false;
                else cell.Append(c);
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(cell.ToString()); cell.Clear();
                rows.Add(row); row = new List<string>();
            }
            else cell.Append(c);
        }
        if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
        return rows;
    }

    internal static void Reset() { texts = null; }
}
