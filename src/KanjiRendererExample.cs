/*
 * Copies the renderer's current character into a UI Text on Start; SetKanjiText can be called
 * again after SetKanji to keep them in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class KanjiRendererExample : MonoBehaviour
{
    [SerializeField]
    private Text m_KanjiText;
    [SerializeField]
    private KanjiRenderer m_KanjiRenderer;

    public void SetKanjiText()
    {
        m_KanjiText.text = m_KanjiRenderer.kanji;
    }

    private void Start()
    {
        SetKanjiText();
    }
}
