/*
 * Fills one day cell: the quantity as "x{n}", a localized day label formatted with the day number,
 * a check mark, and half opacity when the day is disabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BaseDailyLoginItem : MonoBehaviour {

    [SerializeField]
    protected Image m_RewardImage;
    [SerializeField]
    protected TextMeshProUGUI m_RewardQuantityText;
    [SerializeField]
    protected TextMeshProUGUI m_Day;
    [SerializeField]
    protected GameObject m_Check;
    [SerializeField]
    protected CanvasGroup m_CanvasGroup;

    public virtual void Set(string reward, int quantity, int day, bool check, bool disable)
    {
        m_RewardImage.SetNativeSize();
        m_RewardQuantityText.text = string.Format("x{0}", quantity);
        m_Day.text = string.Format(Localizes.GetString("DAY"), day);
        m_Check.SetActive(check);
        m_CanvasGroup.alpha = disable ? 0.5f : 1;
    }
}
