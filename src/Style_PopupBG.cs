using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup's background style. On a popup it names the images to paint; as a style it holds the
/// sprites and colour that SetStyle copies onto them.
/// </summary>
public class Style_PopupBG : MonoBehaviour
{
    public Image imageBG;
    public Image imageHeader;

    public Sprite spriteBG;
    public Sprite spriteHeader;
    public Color colorBG = Color.white;

    public void SetStyle(Style_PopupBG style)
    {
        imageBG.sprite = style.spriteBG;
        imageBG.color = style.colorBG;
        imageHeader.sprite = style.spriteHeader;
    }
}
