using System;
using System.Collections.Generic;
using DRAVEDEX.Data;
using UnityEngine.UI;

/// <summary>
/// The themes of one category, the saved choice among them and an unsaved preview.
/// </summary>
[Serializable]
public class ThemeGroup
{
    public ThemeController.ThemeCategory category;
    public string DescName;
    public List<ThemeData> themeList;
    /// <summary>
    /// Painted by the current theme, each with the theme's sprite of the same index.
    /// </summary>
    public List<Image> images;

    [NonSerialized]
    ThemeData previewTheme;

    string SaveKey
    {
        get { return "Theme_" + category.ToString(); }
    }

    /// <summary>
    /// With preview, the previewed theme if there is one; otherwise the saved theme, which
    /// defaults to the first theme that is always unlocked.
    /// </summary>
    public ThemeData CurrentTheme(bool preview = false)
    {
        if (preview && previewTheme != null)
            return previewTheme;

        string savedName = DataController.GetString(SaveKey);
        ThemeData theme = themeList.Find(t => t.hashName == savedName);
        if (theme == null)
            theme = themeList.Find(t => t.alwaysUnlocked);
        return theme;
    }

    public void SelectTheme(ThemeData theme, bool preview)
    {
        if (preview)
        {
            previewTheme = theme;
            return;
        }
        DataController.SetString(SaveKey, theme.hashName);
        previewTheme = null;
    }

    public void ResetPreview()
    {
        previewTheme = null;
    }
}
