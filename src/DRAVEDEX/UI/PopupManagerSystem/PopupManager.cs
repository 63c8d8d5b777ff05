using System;
using System.Collections.Generic;
using DRAVEDEX.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DRAVEDEX.UI.PopupManagerSystem
{
    /// <summary>
    /// Shows one message popup at a time from a template; a popup asked for while another is open
    /// waits its turn.
    /// </summary>
    public class PopupManager : MonoBehaviour
    {
        public static PopupManager SharedInstance;

        [Header("View")]
        public GameObject popup;
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI bodyText;
        public Image image;
        /// <summary>
        /// Button slots, left to right; the popup's PopupButtons fill them in order.
        /// </summary>
        public Button[] buttons;
        public TextMeshProUGUI[] buttonTexts;

        private class Request
        {
            public PopupTemplateName template;
            public List<PopupButton> buttons;
            public List<string> lines;
            public List<Sprite> sprites;
        }

        private Queue<Request> waiting = new Queue<Request>();
        private Request current;

        void Awake()
        {
            SharedInstance = this;
            popup.SetActive(false);

            for (int i = 0; i < buttons.Length; i++)
            {
                int index = i;
                buttons[i].onClick.AddListener(() => ButtonPressed(index));
            }
        }

        /// <summary>
        /// Simple shows lines[0] as its text; the other templates show lines[0] as the title and
        /// the rest as the text, SimpleImage and BigImage with sprites[0]. A button whose theme is
        /// None is left out.
        /// </summary>
        public void Display(PopupTemplateName template, List<PopupButton> buttons, List<string> lines, List<Sprite> sprites = null)
        {
            waiting.Enqueue(new Request { template = template, buttons = buttons, lines = lines, sprites = sprites });
            if (current == null)
                Show(waiting.Dequeue());
        }

        private void Show(Request request)
        {
            current = request;

            bool hasTitle = request.template != PopupTemplateName.Simple;
            titleText.gameObject.SetActive(hasTitle);
            titleText.text = hasTitle ? request.lines[0] : "";
            int first = hasTitle ? 1 : 0;
            bodyText.text = string.Join("\n", request.lines.GetRange(first, request.lines.Count - first));

            bool hasImage = request.template == PopupTemplateName.SimpleImage || request.template == PopupTemplateName.BigImage;
            image.gameObject.SetActive(hasImage);
            image.sprite = hasImage ? request.sprites[0] : null;

            for (int i = 0; i < buttons.Length; i++)
            {
                bool shown = i < request.buttons.Count && request.buttons[i].theme != ButtonThemes.None;
                buttons[i].gameObject.SetActive(shown);
                buttonTexts[i].text = shown ? request.buttons[i].text : "";
            }

            popup.SetActive(true);
            SoundManager.SharedInstance.PlaySound(SoundKeys.popup);
        }

        /// <summary>
        /// Closes the popup, then runs the pressed button's callback, then shows the next waiting
        /// popup (one the callback asks for waits behind those already waiting).
        /// </summary>
        private void ButtonPressed(int index)
        {
            Action callback = current.buttons[index].callback;
            current = null;
            popup.SetActive(false);

            if (callback != null)
                callback();

            if (current == null && waiting.Count > 0)
                Show(waiting.Dequeue());
        }
    }
}
