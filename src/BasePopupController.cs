/*
 * Shows a message popup whose buttons depend on the data's type: OK alone for an OK popup, Yes and
 * No for a yes-no one. OnActive must run before any answer, since every answer reads the stored
 * data. Each answer closes the popup first, then calls the chosen callback; the back key answers
 * as OK for an OK popup and as No otherwise.
 */
using SS.Scene;
using TMPro;
using UnityEngine;

/// <summary>
/// A message with OK, or Yes and No. A button closes the popup, then answers through the data's
/// onOk (OK, Yes) or onCancel (No).
/// </summary>
public class BasePopupController : Controller
{
    [SerializeField] private TextMeshProUGUI m_Title;
    [SerializeField] private TextMeshProUGUI m_Text;
    [SerializeField] private GameObject m_OkButton;
    [SerializeField] private GameObject m_YesButton;
    [SerializeField] private GameObject m_NoButton;

    private PopupData m_Data;

    public override void OnActive(Data data)
    {
        // The data must be a PopupData: any other type makes the cast throw, and null makes the
        // next line throw.
        m_Data = (PopupData)data;
        m_Title.text = m_Data.title;
        m_Text.text = m_Data.text;
        m_Text.alignment = m_Data.alignment;
        m_OkButton.SetActive(m_Data.type == PopupType.OK);
        m_YesButton.SetActive(m_Data.type == PopupType.YES_NO);
        m_NoButton.SetActive(m_Data.type == PopupType.YES_NO);
    }

    public override void OnKeyBack()
    {
        Answer(m_Data.type == PopupType.OK ? m_Data.onOk : m_Data.onCancel);
    }

    public void OnOkButtonTap()
    {
        Answer(m_Data.onOk);
    }

    public void OnYesButtonTap()
    {
        Answer(m_Data.onOk);
    }

    public void OnNoButtonTap()
    {
        Answer(m_Data.onCancel);
    }

    private void Answer(Data.CallbackDelegate callback)
    {
        // A null callback only closes the popup.
        SceneManager.Close();
        if (callback != null) callback(this);
    }
}
