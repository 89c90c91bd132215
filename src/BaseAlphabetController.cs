/*
 * Builds one button for each character of a text asset, using hiragana or katakana depending on
 * the toggle when the scene activates, and rebuilds the buttons when either toggle is switched on.
 * The character at position i is paired with the i-th '|'-separated entry of the romaji text, so
 * both assets must line up position by position. Created items are kept in m_List so that each
 * rebuild destroys the previous set first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseAlphabetController : SS.Scene.Controller
{
    [SerializeField]
    private TextAsset m_HiraganaTexts;
    [SerializeField]
    private TextAsset m_KatakanaTexts;
    [SerializeField]
    private TextAsset m_RomajiTexts;
    [SerializeField]
    private BaseAlphabetItem m_ItemPrefab;
    [SerializeField]
    private RectTransform m_Content;
    [SerializeField]
    private Toggle m_HiraganaToggle;

    private List<BaseAlphabetItem> m_List = new List<BaseAlphabetItem>();

    public override string SceneName()
    {
        return "Alphabet";
    }

    public override void OnActive(SS.Scene.Data data)
    {
        if (m_HiraganaToggle.isOn)
        {
            CreateButtons(m_HiraganaTexts);
        }
        else
        {
            CreateButtons(m_KatakanaTexts);
        }
    }

    public override void OnShown()
    {
        base.OnShown();
    }

    public override void OnHidden()
    {
        base.OnHidden();
    }

    void CreateButtons(TextAsset ta)
    {
        // The romaji list must have at least as many entries as the kana text has characters, or
        // romaji[i] goes out of range.
        string[] romaji = m_RomajiTexts.text.Split('|');
        // Clearing first keeps a switch between scripts from stacking two grids.
        DestroyList();
        // The prefab stays in the layout as a hidden template, and the copies are parented beside
        // it.
        m_ItemPrefab.gameObject.SetActive(false);
        string text = ta.text;
        for (int i = 0; i < text.Length; i++)
        {
            //  add character
            GameObject go = Object.Instantiate(m_ItemPrefab.gameObject);
            go.transform.SetParent(m_ItemPrefab.transform.parent);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.SetActive(true);
            BaseAlphabetItem item = go.GetComponent<BaseAlphabetItem>();
            item.Set(text[i], romaji[i]);
            m_List.Add(item);
        }

        // Scrolls the content back to its start after each rebuild.
        m_Content.anchoredPosition = Vector2.zero;
    }

    void DestroyList()
    {
        for (int i = 0; i < m_List.Count; i++)
        {
            GameObject.Destroy(m_List[i].gameObject);
        }
        m_List.Clear();
    }

    /// <summary>
    /// Toggle callbacks also fire when a toggle turns off, so only the toggle that turns on
    /// triggers a rebuild.
    /// </summary>
    public void OnSwitchToHiragana(bool isOn)
    {
        if (isOn)
        {
            CreateButtons(m_HiraganaTexts);
        }
    }

    public void OnSwitchToKatakana(bool isOn)
    {
        if (isOn)
        {
            CreateButtons(m_KatakanaTexts);
        }
    }
}
