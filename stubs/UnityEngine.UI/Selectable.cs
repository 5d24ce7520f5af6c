// Stand-in of Unity's UI: Selectable and the controls built on it (Button, Toggle, ToggleGroup, Slider), with their events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color disabledColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        private Graphic target;

        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.784f, 0.784f, 0.784f, 0.502f) };

        // The target graphic is the one on the same object, as the editor sets it when the component is added.
        public Image image
        {
            get { if (target == null) target = GetComponent<Graphic>(); return target as Image; }
        }

        public virtual void Select() { }

    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent clicked;

        public ButtonClickedEvent onClick => Own(ref clicked);
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool on;
        private ToggleEvent changed;

        public ToggleEvent onValueChanged => Own(ref changed);

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup = value;
                if (on && InGroup()) toggleGroup.NotifyToggleOn(this);
            }
        }

        private ToggleGroup toggleGroup;

        public bool isOn
        {
            get { return on; }
            set { Set(value, true); }
        }

        internal bool InGroup() { return toggleGroup != null && toggleGroup.isActiveAndEnabled && isActiveAndEnabled; }

        internal void Set(bool value, bool sendCallback)
        {
            if (on == value) return;
            on = value;
            // In a group one toggle stays on unless the group allows all off.
            if (InGroup() && (on || (!toggleGroup.AnyTogglesOn() && !toggleGroup.allowSwitchOff)))
            {
                on = true;
                toggleGroup.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback) onValueChanged.Invoke(on);
        }
    }

    // The members of a group are its active toggles.
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        private IEnumerable<Toggle> Members() { return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.InGroup()); }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle t in Members())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.Set(false, false);
            }
        }

        public bool AnyTogglesOn() { return Members().Any(t => t.isOn); }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float current;
        private SliderEvent changed;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged => Own(ref changed);

        public float value
        {
            get { return current; }
            set
            {
                float v = value < minValue ? minValue : value > maxValue ? maxValue : value;
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
