using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One theme in a customise screen's swatch list; pressing it previews the theme.
/// </summary>
public class SwatchButton : MonoBehaviour
{
    public Image imageIcon;
    public GameObject objSelected;

    CustomizeBakery owner;
    ThemeData theme;

    public void Init(CustomizeBakery owner, ThemeData theme)
    {
        this.owner = owner;
        this.theme = theme;
        imageIcon.sprite = theme.icon;
        objSelected.SetActive(owner.IsThemeActive(theme));
    }

    public void ButtonPress()
    {
        owner.SwatchSelected(theme);
    }
}
