/*
 * Shows one friend's avatar, replacing the preset sprite with a Facebook profile picture when the
 * entry has an fb id. Downloaded sprites and their textures are destroyed on disable, on the next
 * Set, or on arrival if the image is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendSingle : MonoBehaviour {
    [SerializeField]
    private Image m_Avatar;

    /// <summary>
    /// True while m_Avatar shows a downloaded sprite that this component must destroy.
    /// </summary>
    bool usedExternalAvatar = false;

    public void Set(FriendData data) {
        // An avatar downloaded for an earlier Set is freed first.
        OnDisable();
        m_Avatar.sprite = data.avatar;

        if (!string.IsNullOrEmpty(data.fbId)) {
            FacebookWrapper.SetFbAvatar(data.fbId, avatar => {
                usedExternalAvatar = true;

                // If the Image has been destroyed, the downloaded texture and sprite are freed at
                // once.
                if (m_Avatar != null) {
                    m_Avatar.sprite = avatar;
                }
                else {
                    Destroy(avatar.texture);
                    Destroy(avatar);
                }

            }, 50);
        }
    }

    void OnDisable() {
        if (m_Avatar.sprite != null && usedExternalAvatar) {
            usedExternalAvatar = false;
            Destroy(m_Avatar.sprite.texture);
            Destroy(m_Avatar.sprite);
            m_Avatar.sprite = null;
        }
    }
}
