/*
 * StoreData holds the tab the store opens on, plus optional shown and hidden callbacks.
 * BaseStoreController reads it on activation and falls back to the gem tab when the data is null.
 * It records whether a banner was showing, then switches on the toggle for that tab one frame
 * later. It hides the banner while the store is shown and restores it on hide, but only if it was
 * showing at activation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class StoreData : SS.Scene.Data
{
    /// <summary>
    /// The values double as indices into the controller's toggle array, so their order must match
    /// that array.
    /// </summary>
    public enum StoreTab
    {
        FREE,
        BUY_GEM,
        ITEM
    }

    /// <summary>
    /// The constructor that takes only callbacks keeps this BUY_GEM default.
    /// </summary>
    public StoreTab firstTab = StoreTab.BUY_GEM;

    public StoreData(StoreTab firstTab)
    {
        this.firstTab = firstTab;
    }

    public StoreData(CallbackDelegate onShown, CallbackDelegate onHidden) : base(onShown, onHidden)
    {
    }

    public StoreData(StoreTab firstTab, CallbackDelegate onShown, CallbackDelegate onHidden) : base(onShown, onHidden)
    {
        this.firstTab = firstTab;
    }
}

public class BaseStoreController : SS.Scene.Controller
{
    [SerializeField] private Toggle[] m_Toggles;

    private StoreData m_Data;

    private bool m_ShowingBanner;

    public override string SceneName()
    {
        return "Store";
    }

    public override void OnActive(SS.Scene.Data data)
    {
        if (data != null)
        {
            m_Data = (StoreData)data;
        }
        else
        {
            m_Data = new StoreData(StoreData.StoreTab.BUY_GEM);
        }

        if (AdsWrapper.instance != null)
        {
            m_ShowingBanner = AdsWrapper.instance.isShowBanner;
        }

        StartCoroutine(SetToggleOn());
    }

    IEnumerator SetToggleOn()
    {
        yield return null;
        // The enum value is used as the array index; m_Toggles needs at least as many entries as
        // the highest tab value plus one.
        m_Toggles[(int)m_Data.firstTab].isOn = true;
    }

    public override void OnShown()
    {
        if (m_ShowingBanner && AdsWrapper.instance != null)
        {
            AdsWrapper.instance.HideBanner();
        }
    }

    public override void OnHidden()
    {
        if (m_ShowingBanner && AdsWrapper.instance != null)
        {
            AdsWrapper.instance.ShowBanner(1f);
        }
    }
}
