/*
 * Looks up texts by key in the chosen language, which is kept in PlayerPrefs and defaults to
 * Vietnamese. The table is built on the first lookup and dropped by SetLanguage, so the next
 * lookup reads the new language's file.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key in the chosen language, from Resources/Localizes/&lt;language&gt;.txt: one KEY=text
/// a line, \n for a line break.
/// </summary>
public class Localizes
{
    private const string LANGUAGE_KEY = "LANGUAGE";

    private static string s_Language;
    private static Dictionary<string, string> s_Strings;

    public static void SetLanguage(string language)
    {
        s_Language = language;
        s_Strings = null;
        PlayerPrefs.SetString(LANGUAGE_KEY, language);
        PlayerPrefs.Save();
    }

    public static string GetLanguage()
    {
        if (s_Language == null) s_Language = PlayerPrefs.GetString(LANGUAGE_KEY, "Vietnamese");
        return s_Language;
    }

    public static string GetString(string key)
    {
        if (s_Strings == null)
        {
            s_Strings = new Dictionary<string, string>();
            foreach (string line in Resources.Load<TextAsset>("Localizes/" + GetLanguage()).text.Split('\n'))
            {
                int i = line.IndexOf('=');
                // A line with no '=' or starting with one is skipped, and a repeated key keeps its
                // last text.
                if (i > 0) s_Strings[line.Substring(0, i)] = line.Substring(i + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
        string text;
        // An unknown key is returned as it is.
        return s_Strings.TryGetValue(key, out text) ? text : key;
    }
}
