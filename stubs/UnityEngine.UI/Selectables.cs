// Stand-in for Unity's UI controls (UnityEngine.UI): Button, Toggle with ToggleGroup, Slider, with
// Unity's value and callback rules; the host clicks them by name.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_IsOn; }
            // The group has no allowSwitchOff option here, so it always acts as Unity's group does
            // with that option off.
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // A group keeps one toggle on.
                if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled && (m_IsOn || !m_Group.AnyTogglesOn()))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                Join(false);
                m_Group = value;
                Join(isActiveAndEnabled);
            }
        }

        void OnEnable()
        {
            Join(true);
        }

        void OnDisable()
        {
            Join(false);
        }

        void Join(bool active)
        {
            if (m_Group == null) return;
            m_Group.toggles.Remove(this);
            if (!active) return;
            m_Group.toggles.Add(this);
            if (m_IsOn) m_Group.NotifyToggleOn(this);
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        protected virtual void Start()
        {
            if (!AnyTogglesOn() && toggles.Count > 0) toggles[0].isOn = true;
            foreach (Toggle t in ActiveToggles().Skip(1).ToList()) t.isOn = false;
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in toggles.ToList())
            {
                if (t != toggle) t.isOn = false;
            }
        }

        public bool AnyTogglesOn()
        {
            return toggles.Any(t => t.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return toggles.Where(t => t.isOn);
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] float m_Value;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        void Set(float v)
        {
            // The minimum is fixed at 0 here, unlike Unity's slider, which has a settable minValue
            // and can round to whole numbers.
            v = Mathf.Clamp(v, 0, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}
