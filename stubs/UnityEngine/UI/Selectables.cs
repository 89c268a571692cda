// Stand-in for Unity's UnityEngine.UI widgets (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, InputField,
// Dropdown, ScrollRect): only the members this project calls. Values are kept; a widget raises its event when its
// value changes or when it is clicked; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f),
        };
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        // Not interactable when switched off, or when a parent CanvasGroup is not interactable.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es != null) es.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        private ToggleGroup m_Group;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (value != null && IsActive())
                {
                    value.RegisterToggle(this);
                    if (m_IsOn) value.NotifyToggleOn(this);
                }
            }
        }

        // As in Unity, an enabled toggle is a member of its group (so are copies made by Instantiate).
        private void OnEnable() { if (m_Group != null) m_Group.RegisterToggle(this); }
        private void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); }

        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        // As in Unity: a group that does not allow switching off keeps its last toggle on (and still reports it).
        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }
    }

    /// <summary>
    /// Unlike Unity, whose group switches a toggle on when it starts with none on and switching off
    /// is not allowed, this group changes toggles only through NotifyToggleOn.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        [NonSerialized] private readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }

        internal void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        internal void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);
        internal bool AnyTogglesOn() => m_Toggles.Exists(t => t != null && t.isOn);

        /// <summary>
        /// Unlike Unity, which throws when the toggle is not registered in this group, this stub
        /// switches off the others without that check.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in m_Toggles.ToArray())
            {
                if (t == null || t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue, m_MaxValue = 1f, m_Value;
        private bool m_WholeNumbers;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get => m_Value; set => Set(value, true); }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        private float m_Value;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float value { get => m_Value; set => Set(value, true); }
        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp01(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        [Obsolete("onValueChange has been renamed to onValueChanged")]
        public OnChangeEvent onValueChange { get => onValueChanged; set => onValueChanged = value; }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public int characterLimit { get; set; }
        public bool isFocused { get; private set; }

        public string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);

        // Line type, character limit and number content types apply to text set from code, as in Unity.
        private void SetText(string value, bool sendCallback)
        {
            string v = value ?? "";
            if (lineType == LineType.SingleLine) v = v.Replace("\n", "").Replace("\t", "");
            var sb = new System.Text.StringBuilder();
            foreach (char c in v)
            {
                if (characterLimit > 0 && sb.Length >= characterLimit) break;
                if (Accepts(sb, c)) sb.Append(c);
            }
            v = sb.ToString();
            if (v == m_Text) return;
            m_Text = v;
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        private bool Accepts(System.Text.StringBuilder sb, char c)
        {
            bool integer = contentType == ContentType.IntegerNumber || contentType == ContentType.Pin;
            // Unlike Unity, which also filters Alphanumeric, Name and EmailAddress text, those
            // content types accept every character here.
            if (!integer && contentType != ContentType.DecimalNumber) return true;
            if (c >= '0' && c <= '9') return true;
            // Unlike Unity, where Pin validates as an integer and so takes a leading minus, Pin
            // here takes digits only.
            if (c == '-' && sb.Length == 0 && contentType != ContentType.Pin) return true;
            string s = sb.ToString();
            return !integer && (c == '.' || c == ',') && s.IndexOf('.') < 0 && s.IndexOf(',') < 0;
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            // isFocused turns true at once here; in Unity the field is activated on its next frame
            // update, so isFocused stays false until then.
            isFocused = true;
        }

        // Leaving the field ends the edit: onEndEdit gets the text.
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData) => ActivateInputField();
        public override void OnDeselect(BaseEventData eventData) => DeactivateInputField();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField();
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;
        public Text captionText { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }
        public int value { get => m_Value; set => Set(value, true); }

        private void Set(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            if (captionText == null) return;
            captionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text : "";
        }

        public void AddOptions(List<string> options)
        {
            foreach (var s in options) m_Options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        // Without layout the position is not computed from the content: it is kept as set (top-left at first).
        private Vector2 m_Position = new Vector2(0f, 1f);
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get => m_Position;
            set
            {
                if (m_Position == value) return;
                m_Position = value;
                // Unlike Unity, which raises onValueChanged from its late update once the content
                // has moved, the event is raised here at once inside the setter.
                onValueChanged.Invoke(value);
            }
        }
        public float verticalNormalizedPosition { get => m_Position.y; set => normalizedPosition = new Vector2(m_Position.x, value); }

        /// <summary>
        /// These drag handlers do nothing here, while Unity's ScrollRect moves its content on a
        /// drag.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
