// Builds scene content in code, standing in for the scene files and prefabs: objects named after
// the serialized field they fill (without m_), wired as the Inspector would wire them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Makes the scene's root with its controller, fills its fields, lets the scene wire the
    /// rest, then activates it so Awake sees the fields set.</summary>
    public static T Scene<T>(Action<T> wire = null) where T : Component
    {
        var root = new GameObject(typeof(T).Name);
        root.SetActive(false);
        T controller = Fill(root.AddComponent<T>());
        wire?.Invoke(controller);
        root.SetActive(true);
        return controller;
    }

    /// <summary>A new child object of that parent; parented before any component is added.</summary>
    public static GameObject Child(Component parent, string name)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static T Add<T>(Component parent, string name) where T : Component
    {
        return Fill(Child(parent, name).AddComponent<T>());
    }

    /// <summary>An inactive child that stands for a prefab: Instantiate clones it.</summary>
    public static T Prefab<T>(Component parent, string name) where T : Component
    {
        GameObject go = Child(parent, name);
        go.SetActive(false);
        return Fill(go.AddComponent<T>());
    }

    public static Button Button(Component parent, string name, Action onClick)
    {
        Button button = Child(parent, name).AddComponent<Button>();
        button.onClick.AddListener(() => onClick());
        button.gameObject.AddComponent<SoundButton>();
        // Its caption: the string whose key is the name in capitals (WritingTrain: WRITING_TRAIN).
        string id = Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", "_").ToUpperInvariant();
        if (Localizes.GetString(id) != id)
        {
            GameObject label = Child(button, "Label");
            label.SetActive(false);
            label.AddComponent<TextMeshProUGUI>();
            Set(label.AddComponent<LocalizedTMproText>(), "id", id);
            label.SetActive(true);
        }
        return button;
    }

    /// <summary>Makes a button named Xxx for each OnXxxButtonTap handler, then fills every empty
    /// serialized field of a UI, object or game type: a field XxxButton is that button, others get a
    /// new child named after the field; a game component that the scene already holds is pointed at
    /// instead.</summary>
    public static T Fill<T>(T component) where T : Component
    {
        Transform root = component.transform.root;
        var buttons = new Dictionary<string, Button>();
        foreach (MethodInfo m in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
        {
            if (m.Name.StartsWith("On") && m.Name.EndsWith("ButtonTap") && m.Name.Length > 11 && m.GetParameters().Length == 0 && !buttons.ContainsKey(m.Name))
            {
                buttons[m.Name] = Button(component, m.Name.Substring(2, m.Name.Length - 11), (Action)Delegate.CreateDelegate(typeof(Action), component, m));
            }
        }
        for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (FieldInfo f in type.GetFields(Fields))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsStatic) continue;
                if (f.GetValue(component) is UnityEngine.Object o && o != null) continue;
                string name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name.TrimStart('_');
                Type ft = f.FieldType;
                GameObject button = buttons.TryGetValue("On" + name + "Tap", out Button b) ? b.gameObject : null;
                if (ft == typeof(GameObject)) f.SetValue(component, button ?? Child(component, name));
                else if (ft == typeof(Transform)) f.SetValue(component, (button ?? Child(component, name)).transform);
                else if (ft == typeof(RectTransform)) f.SetValue(component, (button ?? Child(component, name)).AddComponent<RectTransform>());
                else if (button != null && typeof(Component).IsAssignableFrom(ft)) f.SetValue(component, button.GetComponent(ft) ?? button.AddComponent(ft));
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                {
                    Component existing = Leaf(ft) ? null : root.GetComponentInChildren(ft, true);
                    if (existing == null)
                    {
                        existing = Child(component, name).AddComponent(ft);
                        if (!Leaf(ft)) Fill(existing);
                    }
                    f.SetValue(component, existing);
                }
            }
        }
        return component;
    }

    static bool Leaf(Type t)
    {
        return t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro"));
    }

    /// <summary>Sets a field by name, as the Inspector would.</summary>
    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static object Get(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
