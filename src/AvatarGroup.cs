/*
 * Shows the logged-in user's Facebook avatar and name, or a login button and the name YOU when not
 * logged in. The view is rebuilt on enable and again whenever GameSparksWrapper reports a
 * successful Facebook authentication; on disable the sprite is freed and that subscription
 * removed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AvatarGroup : MonoBehaviour
{
    [SerializeField]
    private Image m_Avatar;

    [SerializeField]
    private Button m_LoginButton;

    [SerializeField]
    private TextMeshProUGUI m_FbName;

    private static AvatarGroup _instance;

    public static AvatarGroup instance
    {
        get { return _instance; }
        protected set { _instance = value; }
    }

    /// <summary>
    /// Frees the previous sprite first, so repeated calls do not pile up textures.
    /// </summary>
    public void SetImage()
    {
        DestroyImage();
        if (GameSparksWrapper.IsLoggedInFb() == false)
        {
            m_LoginButton.gameObject.SetActive(true);
            m_Avatar.gameObject.SetActive(false);
            m_FbName.text = "YOU";
        }
        else
        {
            m_LoginButton.gameObject.SetActive(false);
            m_Avatar.gameObject.SetActive(true);
            FacebookWrapper.SetFbAvatar(
            GameSparksWrapper.user.fbId,
            (avatar)=>
            {
                // The avatar arrives later through this callback; if this Image has been destroyed
                // in the meantime, the sprite and its texture are destroyed here because no Image
                // will hold them.
                if (m_Avatar != null)
                    m_Avatar.sprite = avatar;
                else
                {
                    Destroy(avatar.texture);
                    Destroy(avatar);
                }
            },
            148);
            m_FbName.text = string.IsNullOrEmpty(GameSparksWrapper.user.fbName) ? "YOU" : GameSparksWrapper.user.fbName;
        }
    }

    public void OnFbLoginButtonTap()
    {
        if (GameSparksWrapper.instance != null)
        {
            GameSparksWrapper.instance.FBLogin();
        }
    }

    private void DestroyImage()
    {
        if (m_Avatar.sprite != null)
        {
            Destroy(m_Avatar.sprite.texture);
            Destroy(m_Avatar.sprite);
            m_Avatar.sprite = null;
        }
    }

    /// <summary>
    /// Each new instance overwrites the static reference, with no check for duplicates.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    private void AddDelegates()
    {
        if (GameSparksWrapper.instance != null)
        {
            GameSparksWrapper.instance.onFbAuthenticationSuccess += SetImage;
        }
    }

    private void RemoveDelegates()
    {
        if (GameSparksWrapper.instance != null)
        {
            GameSparksWrapper.instance.onFbAuthenticationSuccess -= SetImage;
        }
    }

    private void OnEnable()
    {
        SetImage();
        AddDelegates();
    }

    private void OnDisable()
    {
        DestroyImage();
        RemoveDelegates();
    }
}
