/*
 * Fills a kanji card from a KanjiData. The renderer draws the kanji, and the on and kun readings
 * plus the meaning go into the text fields; the meaning appears on both the back and front. The
 * card has exactly six example rows: each is filled from the data's examples in order, and rows
 * with no example are blanked.
 */
using TMPro;
using UnityEngine;

public class KanjiCard : MonoBehaviour
{

    #region Attributes
    [SerializeField] private KanjiRenderer m_KanjiRenderer = null;
    [SerializeField] private TextMeshProUGUI[] m_KanjiWords = null;
    [SerializeField] private TextMeshProUGUI[] m_KanjiHiraganas = null;
    [SerializeField] private TextMeshProUGUI[] m_KanjiMeanings = null;
    [SerializeField] private TextMeshProUGUI m_On = null;
    [SerializeField] private TextMeshProUGUI m_Kun = null;
    [SerializeField] private TextMeshProUGUI m_Meaning = null;
    [SerializeField] private TextMeshProUGUI m_MeaningFront = null; 
    #endregion

    public KanjiRenderer kanjiRenderer { get { return m_KanjiRenderer; } }

    public void Set(KanjiData data)
    {
        m_KanjiRenderer.SetKanji(data.kanji);
        m_KanjiRenderer.Show(1);
        m_On.text = data.onyomi;
        m_Kun.text = data.kunyomi;
        m_Meaning.text = data.chineseVietnamese;
        m_MeaningFront.text = data.chineseVietnamese;
        // The loop always runs over six rows, so each of the three text arrays needs at least six
        // entries. Examples past the sixth are not shown, and blanking the spare rows clears text
        // left over from a previous card.
        for (var i = 0; i < 6; i++)
        {
            if (i < data.examples.Count)
            {
                // Every place the card's kanji appears inside the example word is wrapped in a
                // colour tag, so it is highlighted within the compound.
                m_KanjiWords[i].text = data.examples[i].kanji.Replace(data.kanji,
                    string.Format("<#CE1153FF>{0}</color>", data.kanji));
                // Shows the reading, then the uppercased chinese_vietnamese in smaller, coloured
                // parentheses.
                m_KanjiHiraganas[i].text = string.Format("{0} <size=21><#CE1153FF>({1})</color></size>", data.examples[i].hiragana, 
                    data.examples[i].chinese_vietnamese.ToUpper());
                m_KanjiMeanings[i].text = data.examples[i].meaning;
            }
            else
            {
                m_KanjiWords[i].text = string.Empty;
                m_KanjiHiraganas[i].text = string.Empty;
                m_KanjiMeanings[i].text = string.Empty;
            }
        }
    }
}
