/*
 * Fetches a version number when it starts and, if that number is higher than the app's own, opens
 * a yes/no popup whose yes opens the app's link. onRequestFinish fires as soon as the request
 * ends. onDone fires once the check is settled: after a failed request, after an unreadable or not
 * newer number, or after either popup answer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Reads the published version number at start; a newer one offers the store page.
/// </summary>
public class VersionUpdater : MonoBehaviour
{
    public delegate void Callback();

    [SerializeField] private string m_Url = Const.VERSION_CHECK_URL;

    public Callback onRequestFinish;
    public Callback onDone;

    IEnumerator Start()
    {
        UnityWebRequest request = UnityWebRequest.Get(m_Url);
        yield return request.SendWebRequest();
        if (onRequestFinish != null) onRequestFinish();

        int version;
        // The body is trimmed before parsing, e.g. " 12 " reads as 12 and, against a VERSION_CODE
        // of 11, opens the popup.
        if (request.error == null && int.TryParse(request.downloadHandler.text.Trim(), out version) && version > Const.VERSION_CODE)
        {
            SS.Scene.SceneManager.Popup(PopupController.POPUP_SCENE_NAME, new PopupData(Localizes.GetString("UPDATE_CONFIRM_TEXT"), PopupType.YES_NO, OnUpdateYes, OnUpdateNo));
        }
        else
        {
            OnUpdateNo(null);
        }
    }

    void OnUpdateYes(SS.Scene.Controller controller)
    {
        Application.OpenURL(Const.APP_URL);
        OnUpdateNo(controller);
    }

    void OnUpdateNo(SS.Scene.Controller controller)
    {
        if (onDone != null) onDone();
    }
}
