// Stand-in for the Unity engine's GameObject: components, active state, scene membership.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool m_Active = true, dying;
        internal SceneData sd;
        Transform m_Transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            m_Transform.gameObject = this;
            comps.Add(m_Transform);
            sd = Engine.SceneForNew();
            sd.roots.Add(this);
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public Scene scene => new Scene(transform.root.gameObject.sd);
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !dying && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform)) ReplaceTransform(new RectTransform());
                return m_Transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = AddInstance((Component)Activator.CreateInstance(type, true));
            if (c is MonoBehaviour mb) Engine.SyncMb(mb);
            return c;
        }

        internal Component AddInstance(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            else if (c is Rigidbody || c is Collider) Engine.physics.Add(c);
            return c;
        }

        void ReplaceTransform(Transform t)
        {
            Transform o = m_Transform;
            t.gameObject = this;
            t.CopyFrom(o);
            comps[0] = m_Transform = t;
            o.destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponentsInChildren<Component>(includeInactive).FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool inactive)
        {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.comps.OfType<T>());
            foreach (var c in go.transform.children.ToArray()) Collect(c.gameObject, list, inactive);
        }
    }
}
