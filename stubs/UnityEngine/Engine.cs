// Stand-in internals, not Unity API: the player loop the host drives (frames, scenes, messages,
// coroutines, Invokes, destroy queue, physics step, input feed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static TextWriter output = Console.Out;
        public static event Action onUpdate;

        internal class Inv { public MonoBehaviour mb; public string name; public double at; public float rate; public bool dead; }

        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Component> physics = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Inv> invokes = new List<Inv>();
        internal static List<(Object obj, double t)> destroyQueue = new List<(Object, double)>();
        internal static List<SceneData> scenes = new List<SceneData>();
        internal static SceneData ddol = new SceneData("DontDestroyOnLoad");
        internal static SceneData activeScene, buildScene;
        internal static int building;
        internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static double time, unscaledTime, fixedTime;
        internal static float timeScale = 1f;
        internal static int frameCount;

        internal static Vector3 mouse;
        internal static bool mouseNow, mouseHeld, mouseDown, mouseUp, pressLatch, releaseLatch;
        internal static HashSet<KeyCode> keysPending = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

        /// <summary>
        /// Each frame advances time by exactly 1/60 s, unlike Unity, where a frame's delta is the
        /// real time it took; the fixed step equals Unity's default of 0.02 s.
        /// </summary>
        internal const float FrameTime = 1f / 60f, FixedTime = 0.02f;

        // The player starts with its data folder: persistentDataPath, and PlayerPrefs read from there.
        public static void Start(string dataDir)
        {
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = dataDir;
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        public static void SetMouse(Vector3 screenPos, bool down)
        {
            mouse = screenPos;
            if (down && !mouseNow) pressLatch = true;
            if (!down && mouseNow) releaseLatch = true;
            mouseNow = down;
        }

        public static void PressKey(KeyCode k) => keysPending.Add(k);

        public static void SetPaused(bool paused)
        {
            foreach (var mb in behaviours.ToArray()) if (mb.on && !mb.destroyed) Invoke(mb, "OnApplicationPause", paused);
        }

        public static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static object Invoke(object target, string message, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), message, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        static MethodInfo Find(Type t, string name, int n)
        {
            if (methods.TryGetValue((t, name, n), out var m)) return m;
            for (Type b = t; b != null && m == null; b = b.BaseType)
                m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == n);
            return methods[(t, name, n)] = m;
        }

        public static void Frames(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 60); i < n; i++) Frame();
        }

        // What a command between frames destroyed goes at the end of that command's frame, before this one.
        static void DestroyDue()
        {
            while (destroyQueue.Exists(d => d.t <= time))
            {
                var due = destroyQueue.Where(d => d.t <= time).ToList();
                destroyQueue.RemoveAll(d => d.t <= time);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        public static void Frame()
        {
            DestroyDue();
            frameCount++;
            unscaledTime += FrameTime;
            // Scaled time is not capped here, unlike Unity's Time.maximumDeltaTime, so a large
            // timeScale runs every fixed step the frame covers.
            time += FrameTime * timeScale;
            mouseDown = pressLatch; mouseUp = releaseLatch; mouseHeld = mouseNow;
            pressLatch = releaseLatch = false;
            keysDown = keysPending; keysPending = new HashSet<KeyCode>();

            RunStarts();
            while (fixedTime + FixedTime <= time + 1e-9)
            {
                fixedTime += FixedTime;
                Each("FixedUpdate");
                PhysicsStep();
            }
            Each("Update");
            RunCoroutines(false);
            RunInvokes();
            if (onUpdate != null) foreach (Action a in onUpdate.GetInvocationList()) Run(a);
            Each("LateUpdate");
            RunCoroutines(true);
            DestroyDue();
            behaviours.RemoveAll(b => b.destroyed);
            physics.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.dead);
        }

        static void Each(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.on && mb.started && !mb.destroyed) Invoke(mb, message);
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var mb in list)
                {
                    mb.queued = false;
                    if (mb.destroyed || !mb.on || mb.started) continue;
                    mb.started = true;
                    if (Invoke(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
                }
            }
        }

        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
                if (co.done) break;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    foreach (var c in coroutines.ToArray()) if (!c.done && c.wait == co) Step(c);
                    return;
                }
                object y = e.Current;
                if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.wait = y;
                co.frame = frameCount;
                if (y is WaitForSeconds w) co.until = time + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                bool ready = co.wait switch
                {
                    WaitForEndOfFrame _ => true,
                    Coroutine c => c.done,
                    AsyncOperation op => op.isDone,
                    WaitForSeconds _ => frameCount > co.frame && time >= co.until - 1e-9,
                    _ => frameCount > co.frame,
                };
                if (ready) Step(co);
            }
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                while (!i.dead && time >= i.at - 1e-9)
                {
                    if (i.mb.destroyed) { i.dead = true; break; }
                    if (i.rate > 0) i.at += i.rate; else i.dead = true;
                    Invoke(i.mb, i.name);
                }
            }
        }

        // Sends Awake/OnEnable/OnDisable so that a behaviour's state follows its object's active state.
        internal static void SyncMb(MonoBehaviour mb)
        {
            if (building > 0 || mb.destroyed) return;
            GameObject go = mb.gameObject;
            bool act = go.activeInHierarchy;
            if (act && !mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb, "Awake");
                act = go.activeInHierarchy && !mb.destroyed;
            }
            bool want = act && mb.enabled;
            if (want && !mb.on)
            {
                mb.on = true;
                if (!mb.started && !mb.queued) { mb.queued = true; pendingStart.Add(mb); }
                Invoke(mb, "OnEnable");
            }
            else if (!want && mb.on)
            {
                mb.on = false;
                Invoke(mb, "OnDisable");
            }
            if (!act) mb.StopAllCoroutines();
        }

        internal static void Sync(GameObject go)
        {
            if (building > 0) return;
            foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour mb) SyncMb(mb);
            foreach (var t in go.transform.children.ToArray()) Sync(t.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                go.dying = true;
                Sync(go);
                Kill(go);
                Transform p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                else go.sd.roots.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.on) { mb.on = false; Invoke(mb, "OnDisable"); }
                    Die(mb);
                }
                c.gameObject.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (c is MonoBehaviour mb) Die(mb);
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (var t in go.transform.children.ToArray()) Kill(t.gameObject);
        }

        static void Die(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            mb.CancelInvoke();
            if (mb.awoken && !mb.destroyed) Invoke(mb, "OnDestroy");
        }

        static void PhysicsStep()
        {
            foreach (var c in physics.ToArray())
                if (c is Rigidbody rb && !rb.destroyed && rb.gameObject.activeInHierarchy) rb.Step(FixedTime);
            // Only sphere colliders are tested, and a touching pair where either is a trigger gets
            // OnTriggerStay on every fixed step, with no Enter or Exit and no Rigidbody needed,
            // unlike Unity.
            var cols = physics.OfType<SphereCollider>().Where(s => !s.destroyed && s.enabled && s.gameObject.activeInHierarchy).ToArray();
            var pos = cols.Select(s => s.transform.position).ToArray();
            var rad = cols.Select(s => { Vector3 l = s.transform.lossyScale; return s.radius * Math.Max(Math.Abs(l.x), Math.Max(Math.Abs(l.y), Math.Abs(l.z))); }).ToArray();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                    if ((cols[i].isTrigger || cols[j].isTrigger) && Vector3.Distance(pos[i], pos[j]) <= rad[i] + rad[j])
                    {
                        Trigger(cols[i], cols[j]);
                        Trigger(cols[j], cols[i]);
                    }
        }

        static void Trigger(Collider self, Collider other)
        {
            foreach (var c in self.gameObject.comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Invoke(mb, "OnTriggerStay", other);
        }

        internal static SceneData SceneForNew()
        {
            if (buildScene != null) return buildScene;
            if (activeScene == null) scenes.Add(activeScene = new SceneData("Untitled") { loaded = true });
            return activeScene;
        }

        internal static void Load(SceneData sd, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) foreach (var s in scenes.ToArray()) Unload(s, true);
            scenes.Add(sd);
            SceneData prev = buildScene;
            buildScene = sd;
            building++;
            try { builders[sd.name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building--; buildScene = prev; }
            sd.loaded = true;
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = sd;
            foreach (var s in scenes.Append(ddol).ToArray()) foreach (var r in s.roots.ToArray()) Sync(r);
            SceneManager.Loaded(new Scene(sd), mode);
        }

        internal static void Unload(SceneData sd, bool now)
        {
            scenes.Remove(sd);
            sd.loaded = false;
            foreach (var r in sd.roots.ToArray()) if (now) DestroyNow(r); else Object.Destroy(r);
            if (activeScene == sd) activeScene = scenes.FirstOrDefault();
        }
    }
}
