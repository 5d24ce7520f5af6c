// Stand-in of Unity's UI: Selectable and the controls built on it (Button, Toggle, ToggleGroup, Slider), with their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        // ASSET public Sprite highlightedSprite { get; set; }
        // ASSET public Sprite pressedSprite { get; set; }
        // ASSET public Sprite selectedSprite { get; set; }
        // ASSET public Sprite disabledSprite { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color disabledColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }
        public ColorBlock colors { get; set; }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool on;
        private ToggleGroup toggleGroup;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null) toggleGroup.UnregisterToggle(this);
                toggleGroup = value;
                if (toggleGroup == null) return;
                toggleGroup.RegisterToggle(this);
                if (on) toggleGroup.NotifyToggleOn(this);
            }
        }

        public bool isOn
        {
            get { return on; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        private void Set(bool value, bool sendCallback)
        {
            if (on == value) return;
            on = value;
            // In a group one toggle stays on unless the group allows all off.
            if (toggleGroup != null && (on || (!toggleGroup.AnyTogglesOn() && !toggleGroup.allowSwitchOff)))
            {
                on = true;
                toggleGroup.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback) onValueChanged.Invoke(on);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }

        public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle t in toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float current;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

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
