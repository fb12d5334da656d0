// Stand-in for Unity's UnityEngine.UI (graphics, buttons, sliders, toggles, canvases): plain, no rendering.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>
        /// Does nothing here; in Unity it resizes the RectTransform to the sprite's native size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        // Host-facing click: acts only when interactable, active and enabled.
        public void Press()
        {
            if (interactable && IsActive()) OnPress();
        }

        protected virtual void OnPress() { }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        protected override void OnPress() { onClick.Invoke(); }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MaxValue = 1f, m_Value;
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }
        /// <summary>
        /// Clamps from zero to maxValue and raises no event; Unity's Slider clamps from minValue to
        /// maxValue and invokes onValueChanged when the value changes.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, 0f, m_MaxValue); } }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group?.toggles.Remove(this);
                m_Group = value;
                if (m_Group != null && IsActive()) m_Group.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.IsActive() && IsActive())
                {
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        protected override void OnPress() { isOn = !isOn; }

        void OnEnable() { if (m_Group != null && !m_Group.toggles.Contains(this)) m_Group.toggles.Add(this); }
        void OnDisable() { m_Group?.toggles.Remove(this); }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] internal List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            // Does not check that the toggle belongs to this group; Unity's ToggleGroup throws an
            // ArgumentException in that case.
            foreach (var t in toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }

        internal bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }

        public void SetAllTogglesOff()
        {
            var old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var t in toggles.ToArray()) t.isOn = false;
            allowSwitchOff = old;
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}
