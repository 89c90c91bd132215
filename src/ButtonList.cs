/*
 * Row of answer buttons laid out side by side through anchors. Awake caches each button's
 * RectTransform and the CanvasGroup, and sets length to the full button count. ReArrange(int)
 * shows the first n buttons at equal width with fixed gaps and hides the rest; ReArrange(string)
 * does the same with one button per character. The fade and clear methods act only on the first
 * length buttons, so they follow the latest ReArrange(string) or Awake.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class ButtonList : MonoBehaviour
{
    /// <summary>
    /// Gap between buttons and at both ends, as a fraction of the parent's width, since anchors run
    /// from 0 to 1.
    /// </summary>
    private const float DISTANCE = 0.02f;

    public int length { get; protected set; }

    [SerializeField] private ButtonAnswer[] m_ButtonAnswers;

    public ButtonAnswer[] buttons
    {
        get
        {
            return m_ButtonAnswers;
        }
    }

    private RectTransform[] m_Buttons;

    public CanvasGroup canvasGroup { get; protected set; }

    public void SetTexts(string[] texts)
    {
        // Loops over all buttons, not just length, and reads texts by the same index, so texts
        // needs at least as many entries as there are buttons.
        for (int i = 0; i < buttons.Length; ++i)
        {
            buttons[i].SetText(texts[i]);
        }
    }

    public void FadeButton(bool show)
    {
        for (int i = 0; i < length; ++i)
        {
            if (show)
            {
                m_ButtonAnswers[i].FadeShowText();
            }
            else
            {
                m_ButtonAnswers[i].FadeHideText();
                m_ButtonAnswers[i].FadeHideTrueFalse();
                m_ButtonAnswers[i].FadeHideTrueFrame();
            }
        }
    }

    public void ClearFramesAndIcons()
    {
        for (int i = 0; i < length; ++i)
        {
            m_ButtonAnswers[i].HideTrueFrame();
            m_ButtonAnswers[i].HideTrueFalse();
        }
    }

    public void ReArrange(string text)
    {
        // One button per character, so the text must be no longer than the number of buttons.
        length = text.Length;
        ReArrange(length);

        for (int i = 0; i < length; ++i)
        {
            m_Buttons[i].GetComponent<ButtonAnswer>().SetText(text[i].ToString());
        }
    }

    public void ReArrange(int quantity)
    {
        // Leaves quantity + 1 gaps and shares the rest equally. For 4 buttons the width is (1 - 5
        // * 0.02) / 4 = 0.225, giving spans of 0.02-0.245, 0.265-0.49, 0.51-0.735 and 0.755-0.98.
        float width = (1 - ((quantity + 1) * DISTANCE)) / quantity;

        for (int i = 0; i < m_Buttons.Length; ++i)
        {
            if (i < quantity)
            {
                m_Buttons[i].gameObject.SetActive(true);
                // Each button starts one gap after the previous button's right anchor, so buttons
                // are placed in index order; the vertical anchors are left as they are.
                m_Buttons[i].anchorMin = new Vector2(i == 0 ? DISTANCE : m_Buttons[i - 1].anchorMax.x + DISTANCE, m_Buttons[i].anchorMin.y);
                m_Buttons[i].anchorMax = new Vector2(m_Buttons[i].anchorMin.x + width, m_Buttons[i].anchorMax.y);
            }
            else
            {
                m_Buttons[i].gameObject.SetActive(false);
            }
        }
    }

    [ContextMenu("ReArrange2")]
    private void ReArrange2()
    {
        // The context-menu entries call Awake first so that m_Buttons is filled when they run in
        // the editor.
        Awake();

        ReArrange(2);
    }

    [ContextMenu("ReArrange4")]
    private void ReArrange4()
    {
        Awake();

        ReArrange(4);
    }

    [ContextMenu("ReArrange6")]
    private void ReArrange6()
    {
        Awake();

        ReArrange(6);
    }

    [ContextMenu("ReArrange8")]
    private void ReArrange8()
    {
        Awake();

        ReArrange(8);
    }

    private void Awake()
    {
        // length starts at the full button count; only ReArrange(string) changes it afterwards.
        length = m_ButtonAnswers.Length;

        m_Buttons = new RectTransform[length];
        for (int i = 0; i < m_ButtonAnswers.Length; ++i)
        {
            m_Buttons[i] = m_ButtonAnswers[i].GetComponent<RectTransform>();
        }

        canvasGroup = GetComponent<CanvasGroup>();
    }
}
