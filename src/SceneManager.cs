/*
 * Keeps one main scene and a stack of popup scenes, each known by the Controller found under its
 * roots, and calls their OnActive, OnShown, OnHidden and OnFocus in turn. LoadScene hides the
 * popups from the top down before it replaces the main scene. Popup loads a scene additively, puts
 * a full-size shield image behind its content and takes focus from the scene beneath, and Close
 * undoes this for the top popup. Requests made while a scene is being built are queued and run
 * after that scene is shown. An object made on first use and kept across loads holds the UI camera
 * and passes the back key to the top scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SS.Scene
{
    using UScene = UnityEngine.SceneManagement.Scene;
    using USceneManager = UnityEngine.SceneManagement.SceneManager;

    /// <summary>
    /// Opens scenes by name. LoadScene replaces the scene and closes every popup; Popup opens a
    /// scene over the others behind a shield. Each scene's root holds its Controller.
    /// </summary>
    public static class SceneManager
    {
        public static Color ShieldColor = Color.black;
        public static string LoadingSceneName;
        public static bool PreventLoadingAnimation;

        private static Controller s_Main;
        /// <summary>
        /// Popups in the order they were opened; the last one is the top, which gets the back key
        /// and is closed first.
        /// </summary>
        private static List<(Controller controller, Data data, UScene scene)> s_Popups = new List<(Controller, Data, UScene)>();
        private static UScene s_Loading;
        private static bool s_LoadingShown;
        private static Camera s_Camera;
        // A scene asked for while one is being built waits until that one is shown, as in Unity,
        // which loads scenes between frames.
        private static bool s_Building;
        private static List<System.Action> s_Pending = new List<System.Action>();

        public static Camera CameraUI
        {
            get
            {
                Init();
                return s_Camera;
            }
        }

        public static void LoadScene(string sceneName, Data data = null)
        {
            if (Defer(() => LoadScene(sceneName, data))) return;
            // Popups are hidden top first, each with its own data callbacks; their scenes are not
            // unloaded here because the Single load replaces every loaded scene.
            while (s_Popups.Count > 0)
            {
                var popup = Pop();
                Hide(popup.controller, popup.data);
            }
            // The Single load also removes the loading scene, so the flag is reset to let the next
            // LoadingAnimation(true) load it again.
            s_LoadingShown = false;
            Controller controller = Load(sceneName, LoadSceneMode.Single, out _);
            // An unknown scene is not loaded: Unity logs it and nothing changes.
            if (controller == null) return;
            s_Main = controller;
            Show(controller, data);
            RunPending();
        }

        public static void Popup(string sceneName, Data data = null)
        {
            if (Defer(() => Popup(sceneName, data))) return;
            // Read before the popup is pushed, because after that Top would return the popup
            // itself.
            Controller beneath = Top();
            UScene scene;
            Controller controller = Load(sceneName, LoadSceneMode.Additive, out scene);
            if (controller == null) return;
            GameObject shield = new GameObject("Shield");
            shield.transform.SetParent(controller.transform.root, false);
            // As the first child of the popup's root it draws behind the popup's own content;
            // anchors 0..1 with a zero size delta stretch it over the whole parent.
            shield.transform.SetAsFirstSibling();
            RectTransform rect = shield.AddComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            shield.AddComponent<Image>().color = ShieldColor;
            s_Popups.Add((controller, data, scene));
            // With no main scene and no popup, no scene is told that it lost focus.
            if (beneath != null) beneath.OnFocus(false);
            Show(controller, data);
            RunPending();
        }

        /// <summary>
        /// Closes the top popup.
        /// </summary>
        public static void Close()
        {
            if (s_Popups.Count == 0) return;
            var popup = Pop();
            // Read after the pop, so this is the scene that becomes the top again.
            Controller beneath = Top();
            Hide(popup.controller, popup.data);
            // Skipped when a callback has loaded or opened another scene meanwhile.
            if (beneath != null && beneath == Top()) beneath.OnFocus(true);
            if (popup.scene.isLoaded) USceneManager.UnloadSceneAsync(popup.scene);
        }

        public static void LoadingAnimation(bool active)
        {
            if (Defer(() => LoadingAnimation(active))) return;
            // A call that repeats the current state does nothing, e.g. true twice loads the
            // loading scene once.
            if (PreventLoadingAnimation || active == s_LoadingShown) return;
            s_LoadingShown = active;
            if (active) Load(LoadingSceneName, LoadSceneMode.Additive, out s_Loading);
            else if (s_Loading.isLoaded) USceneManager.UnloadSceneAsync(s_Loading);
        }

        internal static bool IsPopup(Controller controller)
        {
            return s_Popups.Exists(p => p.controller == controller);
        }

        private static Controller Top()
        {
            // With no popup the main scene is the top, which is null before the first LoadScene.
            return s_Popups.Count > 0 ? s_Popups[s_Popups.Count - 1].controller : s_Main;
        }

        private static (Controller controller, Data data, UScene scene) Pop()
        {
            var popup = s_Popups[s_Popups.Count - 1];
            s_Popups.RemoveAt(s_Popups.Count - 1);
            return popup;
        }

        private static void Show(Controller controller, Data data)
        {
            // OnActive gets the data before OnShown, and the data's own OnShown callback runs
            // last.
            controller.OnActive(data);
            controller.OnShown();
            if (data != null && data.OnShown != null) data.OnShown(controller);
        }

        private static void Hide(Controller controller, Data data)
        {
            controller.OnHidden();
            if (data != null && data.OnHidden != null) data.OnHidden(controller);
        }

        private static Controller Load(string sceneName, LoadSceneMode mode, out UScene scene)
        {
            Init();
            UScene loaded = default(UScene);
            // The loaded scene is caught from the sceneLoaded event raised during the load call;
            // the handler is removed afterwards so later loads don't write to this local.
            UnityEngine.Events.UnityAction<UScene, LoadSceneMode> onLoaded = (s, m) => loaded = s;
            USceneManager.sceneLoaded += onLoaded;
            // While this is set, a LoadScene, Popup or LoadingAnimation call made by the new
            // scene's own code is queued by Defer instead of running inside this load.
            s_Building = true;
            USceneManager.LoadScene(sceneName, mode);
            s_Building = false;
            USceneManager.sceneLoaded -= onLoaded;
            scene = loaded;
            // The first root with a Controller on it or under it wins; a scene without one gives
            // null.
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                Controller controller = root.GetComponentInChildren<Controller>();
                if (controller != null) return controller;
            }
            return null;
        }

        private static bool Defer(System.Action action)
        {
            if (s_Building) s_Pending.Add(action);
            return s_Building;
        }

        private static void RunPending()
        {
            // Queued actions run first in, first out; each is removed before it runs, so one that
            // loads again and drains the queue itself does not run twice.
            while (s_Pending.Count > 0)
            {
                System.Action action = s_Pending[0];
                s_Pending.RemoveAt(0);
                action();
            }
        }

        /// <summary>
        /// Makes, once, the object kept across loads that holds the UI camera and hears the back key.
        /// </summary>
        private static void Init()
        {
            if (s_Camera != null) return;
            GameObject go = new GameObject("SceneManager");
            Object.DontDestroyOnLoad(go);
            go.AddComponent<BackKey>();
            s_Camera = go.AddComponent<Camera>();
            s_Camera.orthographic = true;
            // The orthographic size is half the view height, so the camera shows 1136 world units
            // from top to bottom.
            s_Camera.orthographicSize = 568;
            go.transform.position = new Vector3(0, 0, -10);
        }

        private class BackKey : MonoBehaviour
        {
            void Update()
            {
                // Unity reports the Android back key as Escape; when there is no scene at all the
                // key is ignored.
                if (Input.GetKeyDown(KeyCode.Escape) && Top() != null) Top().OnKeyBack();
            }
        }
    }
}
