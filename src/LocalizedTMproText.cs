/*
 * Fills the attached TextMeshProUGUI with the localized string for id each time the component is
 * enabled.
 */
using UnityEngine;
using SS.Scene;
using TMPro;

public class LocalizedTMproText : MonoBehaviour
{
    [SerializeField]
    string id;
    
    [SerializeField]
    bool hasParam;
    
    [SerializeField]
    int param;

    TextMeshProUGUI m_Text;

    void OnEnable()
    {
        if (m_Text == null)
            m_Text = GetComponent<TextMeshProUGUI>();

        // With hasParam set, param is formatted into the localized string's placeholders.
        m_Text.text = hasParam ? string.Format(Localizes.GetString(id), param) : Localizes.GetString(id);
    }
}
