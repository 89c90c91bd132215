/*
 * Store tab for items bought with virtual goods, here only permanent ad removal. Refresh shows the
 * offer, asks the backend whether the player already owns it, hides it if so, and resizes the
 * scroll content either way. A successful purchase turns ads off, calls the gem hooks that
 * subclasses override, shows a success popup and refreshes without the loading overlay. A failed
 * purchase shows the not-enough-gems message.
 */
using UnityEngine;

public class BaseStoreItemController : MonoBehaviour
{
    [SerializeField] GameObject m_RemoveAdsPermanently;

    protected virtual void OnEnable()
    {
        Refresh(true);
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void Refresh(bool showLoading = true)
    {
        if (showLoading)
        {
            SS.Scene.SceneManager.LoadingAnimation(true);
        }

        // The offer stays shown until the ownership check answers; a failed check leaves it
        // visible.
        m_RemoveAdsPermanently.SetActive(true);

        GameSparksWrapper.HasVirtualGoods("RemoveAdsPermanently", (int quantity, bool ok) =>
        {
            if (showLoading)
            {
                SS.Scene.SceneManager.LoadingAnimation(false);
            }

            // The item counts as owned only when the quantity is exactly one; any other quantity
            // keeps the offer.
            if (ok && quantity == 1)
            {
                m_RemoveAdsPermanently.SetActive(false);
            }

            UiUtils.ResizeContentOfScrollView(transform, 1);
        });
    }

    public void OnBuyRemoveAdsPermanentlyButtonTap()
    {
        BuyRemoveAds("RemoveAdsPermanently", "BUY_REMOVE_ADS_PERMANENTLY_SUCCESS");
    }

    protected virtual void UpdateGemLogic()
    {
    }

    protected virtual void UpdateGemUI()
    {
    }

    private void BuyRemoveAds(string shortCode, string buySuccessText)
    {
        SS.Scene.SceneManager.LoadingAnimation(true);

        GameSparksWrapper.BuyVirtualGoods(shortCode, 1, (GameSparks.Api.Responses.BuyVirtualGoodResponse response, bool ok) =>
        {
            SS.Scene.SceneManager.LoadingAnimation(false);

            if (ok)
            {
                // Sets the no-ads flag at once instead of waiting for the refresh.
                AdsWrapper.noAds = true;

                UpdateGemLogic();

                UpdateGemUI();

                SS.Scene.SceneManager.Popup("Popup", new PopupData(Localizes.GetString(buySuccessText), PopupType.OK, null, null, PopupStyle.TEXT_ONLY));

                Refresh(false);
            }
            else
            {
                // Every failure, including a server error, is reported with the not-enough-gems
                // text.
                SS.Scene.SceneManager.Popup("Popup", new PopupData(Localizes.GetString(NotEnoughGemKey()), PopupType.OK, null, null, PopupStyle.TEXT_ONLY));
            }
        });
    }

    /// <summary>
    /// Subclasses can override this to change the localization key shown on failure.
    /// </summary>
    protected virtual string NotEnoughGemKey()
    {
        return "NOT_ENOUGH_GEM";
    }
}
