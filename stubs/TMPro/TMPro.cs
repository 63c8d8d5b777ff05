// Stands in for TextMesh Pro (TMPro): text components that keep their text; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        string content = "";

        public virtual string text
        {
            get => content;
            set => content = value ?? "";
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
