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

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        float fill = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public bool preserveAspect { get; set; }
        public bool useSpriteMesh { get; set; }

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }

        /// <summary>Sizes the RectTransform to the sprite's rect, when the sprite has one.</summary>
        public override void SetNativeSize()
        {
            if (sprite != null && sprite.rect.width > 0 && sprite.rect.height > 0)
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        string content = "";

        public string text
        {
            get => content;
            set => content = value ?? "";
        }

        public int fontSize { get; set; } = 14;
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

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

    public class Button : Selectable, IPointerClickHandler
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
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        string content = "";

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public int characterLimit { get; set; }

        /// <summary>Setting the text sends onValueChanged when it changes, as in Unity.</summary>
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

    public class ScrollRect : UIBehaviour
    {
        Vector2 normalized = new Vector2(0f, 1f);

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }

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

        public float verticalNormalizedPosition
        {
            get => normalized.y;
            set => normalizedPosition = new Vector2(normalized.x, value);
        }

        public void StopMovement() => velocity = Vector2.zero;
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
        public bool useGraphicAlpha { get; set; } = true;
    }

    public class Outline : Shadow { }
}
