/*
 * Wires the attached Button to a localized yes/no rating popup. Choosing yes stores a flag in
 * PlayerPrefs and opens the store page, and Rated reports whether that flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using SS.Scene;

public class VoteButton : MonoBehaviour
{
    private const string KEY = "RATED_5_STARS";
    static Data.CallbackDelegate js;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnVoteButtonTap);
    }

    void OnVoteButtonTap()
    {
        ShowRatingPopup();
    }

    static void OnPopupYesButtonTap(Controller controller)
    {
        PlayerPrefs.SetInt(KEY, 1);
        // Save writes the flag out right away instead of waiting for the normal write on quit.
        PlayerPrefs.Save();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.kanjigame");
    }

    public static void ShowRatingPopup()
    {
        PopupData popupData = new PopupData(Localizes.GetString("VOTE_CONFIRM_TEXT"),
            PopupType.YES_NO, OnPopupYesButtonTap, null, PopupStyle.TEXT_ONLY);
        SceneManager.Popup("Popup", popupData);
    }

    public static bool Rated()
    {
        // The default of 0 makes a player who never chose yes read as not rated.
        return PlayerPrefs.GetInt(KEY, 0) == 1;
    }
}
