using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks texts up in the string tables shipped under Resources/Localization/{language}/. Each table
/// is a text file of "key=text" lines (blank lines and lines starting with '#' are skipped); keys
/// match without regard to case. A key or table that is missing answers the key itself.
/// </summary>
public static class Localisator
{
    /// <summary>
    /// Names a line of a table, as the behaviour-tree editor stores it in a task.
    /// </summary>
    [Serializable]
    public class LocalisationData
    {
        /// <summary>
        /// The table, relative to the language folder; empty means the main table.
        /// </summary>
        public string Url = string.Empty;
        public string Key = string.Empty;
    }

    /// <summary>
    /// Only English tables ship.
    /// </summary>
    private const string LANGUAGE = "English";
    private const string MAIN_TABLE = "Main";

    private static readonly Dictionary<string, Dictionary<string, string>> Tables =
        new Dictionary<string, Dictionary<string, string>>();

    /// <summary>
    /// The text of the data's key in the data's table.
    /// </summary>
    public static string TranslateWithUrl(LocalisationData data)
    {
        return Translate(string.IsNullOrEmpty(data.Url) ? MAIN_TABLE : data.Url, data.Key);
    }

    /// <summary>
    /// The text of the key in the main table.
    /// </summary>
    public static string TranslateString(string key)
    {
        return Translate(MAIN_TABLE, key);
    }

    private static string Translate(string table, string key)
    {
        if (string.IsNullOrEmpty(key))
            return key;

        string text;
        return GetTable(table).TryGetValue(key, out text) ? text : key;
    }

    private static Dictionary<string, string> GetTable(string name)
    {
        Dictionary<string, string> table;
        if (Tables.TryGetValue(name, out table))
            return table;

        table = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var asset = Resources.Load<TextAsset>("Localization/" + LANGUAGE + "/" + name);
        if (asset == null)
            Debug.LogWarning("Localisation table not found: " + name);
        else
        {
            foreach (var raw in asset.text.Split('\n'))
            {
                var line = raw.Trim();
                var split = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("#") || split <= 0)
                    continue;
                table[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
            }
        }
        Tables[name] = table;
        return table;
    }
}
