/*
 * Keeps a single instance, and on the first launch shows a popup asking the user to accept
 * notifications. Only pressing OK subscribes the Firebase token and message handlers.
 */
using UnityEngine;
using Firebase.Messaging;

using SS.Scene;

public class NotificationRemote : MonoBehaviour
{
    static NotificationRemote instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            // The flag is saved before the popup opens, so the popup appears only once even if it
            // is never answered.
            if (PlayerPrefs.GetInt("KEY_FIRST_ACCEPT_NOTI", 0) == 0)
            {
                PlayerPrefs.SetInt("KEY_FIRST_ACCEPT_NOTI", 1);
                PlayerPrefs.Save();

                SceneManager.Popup("Popup", new PopupData(Localizes.GetString("YOU_SHOULD_ACCEPT_NOTIFICATION"), PopupType.OK, OnNotiPopupYes, null, PopupStyle.TEXT_ONLY, null));
            }
        }
        else
            Destroy(gameObject);
    }

    void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
    }

    void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
    }

    void OnNotiPopupYes(Controller controller)
    {
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }
}
