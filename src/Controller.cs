using UnityEngine;

namespace SS.Scene
{
    /// <summary>
    /// The script on a scene's root that SceneManager talks to.
    /// </summary>
    public class Controller : MonoBehaviour
    {
        public virtual string SceneName()
        {
            return name;
        }

        public virtual void OnActive(Data data)
        {
        }

        public virtual void OnShown()
        {
        }

        public virtual void OnHidden()
        {
        }

        public virtual void OnFocus(bool isFocus)
        {
        }

        /// <summary>
        /// The device back key: a popup closes itself.
        /// </summary>
        public virtual void OnKeyBack()
        {
            if (SceneManager.IsPopup(this))
            {
                SceneManager.Close();
            }
        }
    }
}
