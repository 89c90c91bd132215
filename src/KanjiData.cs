/*
 * Holds one kanji entry: readings, an example sentence with its meaning, unit, level and a list of
 * examples.
 */
using System.Collections.Generic;
using UnityEngine;


public class KanjiData
{
    public int index;
    public string kanji;
    public string chinese_vietnamese;
    public string onyomi;
    public string kunyomi;
    public string sentence;
    public string sentence_meaning;
    public int unit;
    public int level;
    public List<KanjiExampleData> examples = new List<KanjiExampleData>();

    /// <summary>
    /// The only Chinese/Vietnamese
    /// </summary>
    public string chineseVietnamese
    {
        get
        {
            // Returns the text before the first '/'; e.g. "a/b" gives "a", and text without '/'
            // comes back whole.
            return chinese_vietnamese.Split('/')[0];
        }
    }
}
