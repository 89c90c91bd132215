/*
 * Tapping the button turns on the scene manager's loading animation. The three virtual hooks have
 * empty bodies here and are meant to be overridden by subclasses.
 */
using SS.Scene;
using UnityEngine;

public class GameSparksIAPButton : MonoBehaviour
{
    public void OnButtonTap()
    {
        SceneManager.LoadingAnimation(true);
    }

    virtual protected void OnCreateGemsAnimation(int gem)
    {
        
    }

    virtual protected void OnLogEventInAppPurchase(string status, string productId)
    {

    }

    virtual protected void OnLogEventGems(string status, string productId)
    {

    }
}
