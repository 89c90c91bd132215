/*
 * One quiz answer button. It sets its label, fades the label in and out, plays the right or wrong
 * sound, and pops in a true/false icon and a highlight frame. Awake stores the label's colour at
 * full and zero alpha as the fade targets. The fade-hide methods skip objects that are already
 * inactive and deactivate the icon or frame only after the fade completes. The show methods reset
 * alpha and scale, so an object hidden by an earlier fade comes back fully visible.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class ButtonAnswer : MonoBehaviour
{
    private const float TEXT_FADE_DURATION = 0.283f;
    private const string UI_ATLAS_NAME = "game_ui";
    private const string TRUE_SPRITE_NAME = "QuizTrueIcon";
    private const string FALSE_SPRITE_NAME = "QuizFalseIcon";

    [SerializeField] private TextMeshProUGUI m_Text;
    [SerializeField] private Image m_TrueFalse;
    [SerializeField] private Image m_TrueFrame;

    /// <summary>
    /// Fade targets built once in Awake from the label's colour; later changes to the label's
    /// colour are not picked up.
    /// </summary>
    private Color m_ShowTextColor;
    private Color m_HideTextColor;

    private void Awake()
    {
        m_ShowTextColor = m_Text.color;
        m_ShowTextColor.a = 1;

        m_HideTextColor = m_Text.color;
        m_HideTextColor.a = 0;
    }

    public void PlaySfx(bool isTrue, float volumeScale = 1f)
    {
        if (isTrue)
        {
            AudioManager.instance.PlaySfx("sfx_true", volumeScale);
        }
        else
        {
            AudioManager.instance.PlaySfx("sfx_false", volumeScale);
        }
    }

    public void SetText(string text)
    {
        m_Text.text = text;
    }

    public void FadeShowText()
    {
        m_Text.DOColor(m_ShowTextColor, TEXT_FADE_DURATION);
    }

    public void FadeHideText()
    {
        m_Text.DOColor(m_HideTextColor, TEXT_FADE_DURATION);
    }

    public void ShowTrueFalse(bool isTrue)
    {
        if (isTrue)
        {
            // Both icons come by name from the same UI atlas.
            m_TrueFalse.sprite = SimpleAtlas.Get(UI_ATLAS_NAME, TRUE_SPRITE_NAME);
        }
        else
        {
            m_TrueFalse.sprite = SimpleAtlas.Get(UI_ATLAS_NAME, FALSE_SPRITE_NAME);
        }

        m_TrueFalse.gameObject.SetActive(true);
        // Full alpha again, since an earlier fade-hide left it at zero.
        m_TrueFalse.color = new Color(m_TrueFalse.color.r, m_TrueFalse.color.g, m_TrueFalse.color.b, 1);

        // Starts at zero scale and grows to full size over 0.3 seconds, overshooting slightly with
        // OutBack.
        m_TrueFalse.transform.localScale = Vector3.zero;
        m_TrueFalse.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }

    public void FadeHideTrueFalse()
    {
        if (m_TrueFalse.gameObject.activeSelf)
        {
            // The object is deactivated only after the fade, so its alpha stays at 0 until
            // ShowTrueFalse resets it.
            m_TrueFalse.DOFade(0, TEXT_FADE_DURATION).OnComplete(HideTrueFalse);
        }
    }

    public void ShowTrueFrame()
    {
        m_TrueFrame.gameObject.SetActive(true);
        // Starts fully transparent so the fade always runs from 0 to 1.
        m_TrueFrame.color = new Color(m_TrueFrame.color.r, m_TrueFrame.color.g, m_TrueFrame.color.b, 0);
        m_TrueFrame.DOFade(1, 0.3f).SetEase(Ease.OutBack);
    }

    public void FadeHideTrueFrame()
    {
        if (m_TrueFrame.gameObject.activeSelf)
        {
            m_TrueFrame.DOFade(0, TEXT_FADE_DURATION).OnComplete(HideTrueFrame);
        }
    }

    public void HideTrueFrame()
    {
        m_TrueFrame.gameObject.SetActive(false);
    }

    public void HideTrueFalse()
    {
        m_TrueFalse.gameObject.SetActive(false);
    }
}
