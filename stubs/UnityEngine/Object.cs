// Stand-in for the Unity engine's Object: the destroyed-is-null rule, Destroy, Instantiate (cloning a
// hierarchy with its serialized fields) and DontDestroyOnLoad; plus the attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is held in this stub, while Unity's attribute also has
        /// constructors taking two or three types.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        /// <summary>
        /// The item name is dropped in this stub, while Unity keeps it as the label of the
        /// Inspector's context menu entry.
        /// </summary>
        public ContextMenu(string itemName) { }
    }

    public class Object
    {
        internal bool destroyed;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Engine.destroyQueue.Add((obj, Engine.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A component passed here fails this cast and throws in this stub, while Unity takes
            // the component's GameObject and keeps it across scene loads.
            GameObject go = (GameObject)target;
            go.sd.roots.Remove(go);
            go.sd = Engine.ddol;
            go.sd.roots.Add(go);
        }

        // Without a parent the clone takes the original's world position; under one, its local one.
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.building++;
            GameObject clone;
            try
            {
                clone = CloneTree(src, map);
                foreach (var kv in map) if (!(kv.Key is GameObject)) CopyFields(kv.Key, kv.Value, map);
                clone.name = src.name + "(Clone)";
                Transform st = src.transform, ct = clone.transform;
                if (parent != null) ct.SetParent(parent, false);
                else
                {
                    ct.position = st.position;
                    ct.rotation = st.rotation;
                }
            }
            finally { Engine.building--; }
            Engine.Sync(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.m_Active = src.m_Active;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.comps)
                if (!(c is Transform)) map[c] = go.AddInstance((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // The fields Unity serializes: public or [SerializeField], of a type it serializes (the scripts' fields hold no [Serializable] class).
        internal static FieldInfo[] SerializedFields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType))
                        list.Add(f);
            return fieldCache[t] = list.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsValueType && t.Namespace == "UnityEngine";
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
        }

        // Lists and arrays are copied; a reference into the cloned hierarchy points at the clone.
        static object CopyValue(object v, Type t, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is IList list)
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList r = t.IsArray ? Array.CreateInstance(et, list.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < list.Count; i++)
                {
                    object e = CopyValue(list[i], et, map);
                    if (t.IsArray) r[i] = e; else r.Add(e);
                }
                return r;
            }
            return v;
        }
    }
}
