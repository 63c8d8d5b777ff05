using System;

namespace DRAVEDEX.UI.PopupManagerSystem
{
    /// <summary>
    /// One button of a popup: its look, its label and what pressing it does after the popup closes.
    /// </summary>
    public class PopupButton
    {
        public ButtonThemes theme;
        public string text;
        public Action callback;

        public PopupButton(ButtonThemes theme, string text, Action callback = null)
        {
            this.theme = theme;
            this.text = text;
            this.callback = callback;
        }
    }
}
