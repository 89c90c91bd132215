/*
 * Captures the screen into a JPEG file and a sprite, then shows them in a popup scene that can
 * share the image. The static Capture runs CoCapture on the caller's behaviour. CoCapture hides a
 * visible banner, waits for the frame to finish rendering, reads the pixels, writes the file and
 * opens the "Screenshot" scene with a ScreenshotData that holds the path and sprite. OnActive
 * shows that sprite, OnShareButtonTap shares the saved path, and OnDisable destroys the sprite and
 * its texture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;

public class BaseScreenshotController : SS.Scene.Controller
{
    [SerializeField] private Image m_Image;

    private ScreenshotData m_Data;

    public override string SceneName()
    {
        return "Screenshot";
    }

    public override void OnActive(SS.Scene.Data data)
    {
        m_Data = (ScreenshotData)data;

        m_Image.sprite = m_Data.sprite;

        Vector2 oldSize = m_Image.GetComponent<RectTransform>().sizeDelta;
        // Keeps the image's width and sets its height from the sprite's aspect ratio; a 1080x1920
        // capture shown 540 wide gets a height of 540 / 1080 * 1920 = 960.
        m_Image.GetComponent<RectTransform>().sizeDelta = new Vector2(oldSize.x, oldSize.x / m_Data.sprite.rect.width * m_Data.sprite.rect.height);
    }

    public void OnShareButtonTap()
    {
        // The free-store panel reads this static flag when the popup hides, to decide whether to
        // award the share achievement.
        BaseStoreFreeController.shareButtonTapped = true;

        string message = string.Format(Localizes.GetString("SHARE_TEXT"), "https://itunes.apple.com/us/app/kanji-hero/id0000000000?ls=1&mt=8", "https://play.google.com/store/apps/details?id=com.galrovel.kanjihero");
        GetComponent<NativeShare>().Share(message, m_Data.imagePath, "http://studio.example", string.Empty);
    }

    void OnDisable()
    {
        if (m_Image != null && m_Image.sprite != null)
        {
            // The texture was made for this popup, so it is destroyed along with the sprite;
            // clearing the field makes a later disable skip this block.
            Destroy(m_Image.sprite.texture);
            Destroy(m_Image.sprite);
            m_Image.sprite = null;
        }
    }

    #region Static methods

    public static void Capture(MonoBehaviour behaviour, SS.Scene.Data.CallbackDelegate onShown = null, SS.Scene.Data.CallbackDelegate onHidden = null)
    {
        behaviour.StartCoroutine(CoCapture(onShown, onHidden));
    }

    public static IEnumerator CoCapture(SS.Scene.Data.CallbackDelegate onShown = null, SS.Scene.Data.CallbackDelegate onHidden = null)
    {
        // Remembers whether a banner was showing, so that only a banner hidden here is shown
        // again.
        bool showingBanner = AdsWrapper.instance != null ? AdsWrapper.instance.isShowBanner : false;
        if (AdsWrapper.instance != null && showingBanner)
        {
            AdsWrapper.instance.HideBanner();
        }

        // ReadPixels has to run after rendering finishes; earlier in the frame it would read an
        // incomplete image.
        yield return new WaitForEndOfFrame();

        var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        tex.Apply();

        // Each capture overwrites the same file in persistent storage.
        string imageUrl = Path.Combine(Application.persistentDataPath, "screenshot.jpg");

        File.WriteAllBytes(imageUrl, tex.EncodeToJPG());

        var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));

        SS.Scene.SceneManager.Popup("Screenshot", new ScreenshotData(imageUrl, sprite, onShown, onHidden));

        if (AdsWrapper.instance != null && showingBanner)
        {
            AdsWrapper.instance.ShowBanner(0.2f);
        }
    }

    #endregion
}
