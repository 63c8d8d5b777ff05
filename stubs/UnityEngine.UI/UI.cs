// Stands in for UnityEngine.UI: the UI components keep the state the scripts set and read
// (sprites, colours, fill, texts, interactable, scroll positions); nothing is drawn or laid out.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;

        public virtual void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
        public bool useSpriteMesh { get; set; }

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Text : Graphic
    {
        string content = "";

        public string text
        {
            get => content;
            set => content = value ?? "";
        }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint }

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        public Graphic targetGraphic { get; set; }

        /// <summary>The target graphic as an Image. When none was set, the Graphic beside it is
        /// taken, as the editor does when the component is added.</summary>
        public Image image
        {
            get
            {
                if (targetGraphic == null) targetGraphic = GetComponent<Graphic>();
                return targetGraphic as Image;
            }
            set => targetGraphic = value;
        }

        public virtual bool IsInteractable() => interactable;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A click as the event system delivers it: only on an active, interactable button.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : UIBehaviour
    {
        Vector2 normalized = new Vector2(0f, 1f);

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

        public Vector2 normalizedPosition
        {
            get => normalized;
            set => normalized = value;
        }

        public float horizontalNormalizedPosition
        {
            get => normalized.x;
            set => normalizedPosition = new Vector2(value, normalized.y);
        }

        public void StopMovement() { }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }
}
