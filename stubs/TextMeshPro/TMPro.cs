// Stand-in for TextMeshPro (namespace TMPro, not available here): only the members this project calls.
// Text is kept; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public float fontSize { get; set; } = 36f;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        private string m_Text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public bool isFocused { get; private set; }

        public string text { get => m_Text; set => SetText(value, true); }

        private void SetText(string value, bool sendCallback)
        {
            value ??= "";
            if (value == m_Text) return;
            m_Text = value;
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        /// <summary>
        /// Focuses at once, where TextMeshPro focuses on its next update; typed keys are never read
        /// here, so text changes only through the text property.
        /// </summary>
        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable()) isFocused = true;
        }

        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData) => ActivateInputField();
        public override void OnDeselect(BaseEventData eventData) => DeactivateInputField();
    }
}
