/*
 * Shows coin and gem counts in TextMeshPro labels. Each enabled display joins a shared static
 * list, so the static All methods update every display on screen. Refresh takes its values from
 * GetCoins and GetGems, which return 0 here and are meant to be overridden. AddCoins and AddGems
 * change only the shown number and briefly enlarge the icon.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.Collections;

public class BaseGameMoney : MonoBehaviour
{
    [SerializeField]
    protected TextMeshProUGUI m_CoinText;

    [SerializeField]
    protected TextMeshProUGUI m_GemText;

    [SerializeField]
    protected Transform m_CoinIcon;

    [SerializeField]
    protected Transform m_GemIcon;

    /// <summary>
    /// Shared by every subclass. OnEnable adds a display to the list and OnDisable removes it, so
    /// disabled displays miss All updates until Refresh runs again on enable.
    /// </summary>
    protected static List<BaseGameMoney> instances = new List<BaseGameMoney>();
    Coroutine m_CoAddCoins;
    Coroutine m_CoAddGems;

    public static void RefreshAll()
    {
        for (int i = 0; i < instances.Count; i++)
        {
            instances[i].Refresh();
        }
    }

    public static void AddCoinsAll(int coinAdded)
    {
        for (int i = 0; i < instances.Count; i++)
        {
            instances[i].AddCoins(coinAdded);
        }
    }

    public static void AddGemsAll(int gemAdded)
    {
        for (int i = 0; i < instances.Count; i++)
        {
            instances[i].AddGems(gemAdded);
        }
    }

    public void AddCoins(int coinAdded)
    {
        if (m_CoAddCoins != null)
        {
            // A repeated call stops the earlier pulse. The new coroutine enlarges the icon again,
            // so rapid adds keep it at 1.2 scale until 0.075 s after the last add.
            StopCoroutine(m_CoAddCoins);
        }

        m_CoAddCoins = StartCoroutine(CoAddCoins(coinAdded));
    }

    public void AddGems(int gemAdded)
    {
        if (m_CoAddGems != null)
        {
            StopCoroutine(m_CoAddGems);
        }

        m_CoAddGems = StartCoroutine(CoAddGems(gemAdded));
    }

    IEnumerator CoAddCoins(int coinAdded)
    {
        // Adds to the number currently shown, not to GetCoins. For example, "120" plus 30 shows
        // "150".
        m_CoinText.text = (int.Parse(m_CoinText.text) + coinAdded).ToString();
        m_CoinIcon.localScale = Vector3.one * 1.2f;
        yield return new WaitForSeconds(0.075f);
        m_CoinIcon.localScale = Vector3.one;        
    }

    IEnumerator CoAddGems(int gemAdded)
    {
        m_GemText.text = (int.Parse(m_GemText.text) + gemAdded).ToString();
        m_GemIcon.localScale =  Vector3.one * 1.2f;
        yield return new WaitForSeconds(0.075f);
        m_GemIcon.localScale = Vector3.one;        
    }

    public virtual void Refresh()
    {
        this.m_CoinText.text = GetCoins().ToString();
        this.m_GemText.text = GetGems().ToString();
    }

    protected virtual int GetCoins()
    {
        return 0;
    }

    protected virtual int GetGems()
    {
        return 0;
    }

    protected virtual void OnEnable()
    {
        // Overwrites any earlier AddCoins or AddGems result with the real values.
        instances.Add(this);
        Refresh();
    }

    protected virtual void OnDisable()
    {
        instances.Remove(this);
    }
}
