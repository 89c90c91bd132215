/*
 * Shows one character with its romaji on a button. A space character becomes a blank cell: the
 * button is disabled, the decoration is shown and the romaji is hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BaseAlphabetItem : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI m_Text;
    [SerializeField]
    private TextMeshProUGUI m_Romaji;
    [SerializeField]
    private GameObject m_Deco;

    public void Set(char ch, string romaji)
    {
        m_Text.text = ch.ToString();
        m_Romaji.text = romaji;
        GetComponent<Button>().interactable = ch != ' ';
        m_Deco.SetActive(ch == ' ');
        m_Romaji.gameObject.SetActive(ch != ' ');
    }

    public virtual void OnButtonTap()
    {
        if (AudioManager.instance != null)
        {
            // The sound path comes from the romaji text, so romaji "ka" plays "Alphabet/ka".
            AudioManager.instance.PlaySfx(string.Format("Alphabet/{0}", m_Romaji.text));
        }
    }
}
