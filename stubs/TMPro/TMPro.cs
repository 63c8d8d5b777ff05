// Stands in for TextMesh Pro (TMPro): text and input components that keep their text; nothing
// is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string content = "";

        public virtual string text
        {
            get => content;
            set => content = value ?? "";
        }

        public float fontSize { get; set; } = 36f;

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        string content = "";

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public int characterLimit { get; set; }

        /// <summary>Setting the text sends onValueChanged when it changes, as in TextMesh Pro.</summary>
        public string text
        {
            get => content;
            set
            {
                string next = value ?? "";
                if (characterLimit > 0 && next.Length > characterLimit) next = next.Substring(0, characterLimit);
                if (next == content) return;
                content = next;
                onValueChanged.Invoke(content);
            }
        }

        public void SetTextWithoutNotify(string value) => content = value ?? "";
    }
}
