// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes by name, each made by the
// builder the host registered with Engine.RegisterScene (standing in for the scene file).
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public readonly string name;
        public readonly List<GameObject> roots = new List<GameObject>();
        public bool loaded;
        public SceneData(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal SceneData d;
        internal Scene(SceneData d) { this.d = d; }
        public string name => d?.name;
        public bool isLoaded => d != null && d.loaded;
        public GameObject[] GetRootGameObjects() => d == null ? new GameObject[0] : d.roots.Where(g => g).ToArray();
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Loaded(Scene s, LoadSceneMode m) { if (sceneLoaded != null) Engine.Run(() => sceneLoaded(s, m)); }

        public static int sceneCount => Engine.scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(Engine.scenes[index]);

        // The scene is made at once: the builder runs, then Awake/OnEnable, then sceneLoaded.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Engine.builders.ContainsKey(sceneName)) Engine.Load(new SceneData(sceneName), mode);
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            Engine.Unload(scene.d, false);
            var op = new AsyncOperation();
            op.isDone = true;
            return op;
        }
    }
}
