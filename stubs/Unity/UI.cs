// Stand-in for the engine's UI packages: events, buttons, images, toggles, sliders and the text
// mesh widgets (text, dropdown, input field). The widgets keep their state and raise their events;
// nothing is drawn. Own code, written from the game's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Image image;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool on;

        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(on); }
        }

        public void SetIsOnWithoutNotify(bool value) => on = value;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        private float min, max = 1f, current;
        private bool whole;

        /// <summary>
        /// Here a change to minValue, maxValue or wholeNumbers clamps the stored value without
        /// raising onValueChanged. Unity's Slider resets the value through its notifying path, so
        /// there the event fires when the clamp moves the value.
        /// </summary>
        public float minValue { get => min; set { min = value; current = Limit(current); } }
        public float maxValue { get => max; set { max = value; current = Limit(current); } }
        public bool wholeNumbers { get => whole; set { whole = value; current = Limit(current); } }

        public float value
        {
            get => current;
            set
            {
                float v = Limit(value);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(current);
            }
        }

        public void SetValueWithoutNotify(float input) => current = Limit(input);

        float Limit(float v)
        {
            v = Mathf.Clamp(v, Math.Min(min, max), Math.Max(min, max));
            return whole ? Mathf.Round(v) : v;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : UnityEngine.UI.Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public TMP_Text captionText;
        private int current;

        public int value
        {
            get => current;
            set
            {
                int v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (v == current) return;
                current = v;
                RefreshShownValue();
                onValueChanged.Invoke(current);
            }
        }

        public void SetValueWithoutNotify(int input)
        {
            current = Mathf.Clamp(input, 0, Math.Max(0, options.Count - 1));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> newOptions)
        {
            options.AddRange(newOptions.Select(o => new OptionData(o)));
            RefreshShownValue();
        }

        void RefreshShownValue()
        {
            if (captionText != null) captionText.text = current < options.Count ? options[current].text : "";
        }
    }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public enum ContentType { Standard, IntegerNumber }

        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public ContentType contentType;
        private string current = "";

        public string text
        {
            get => current;
            set
            {
                string v = Validate(value);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(current);
            }
        }

        public void SetTextWithoutNotify(string input) => current = Validate(input);

        /// <summary>An integer field keeps digits and one leading minus sign.</summary>
        string Validate(string input)
        {
            input ??= "";
            if (contentType != ContentType.IntegerNumber) return input;
            var kept = input.Where((c, i) => char.IsDigit(c) || (c == '-' && i == 0));
            return new string(kept.ToArray());
        }
    }
}
