/*
 * Maps each theme category to its inspector-set group and repaints the bakery's inside and outside
 * images from those groups. UpdateThemes paints each image from its group's previewed or saved
 * theme. ReleaseIfNotActive frees the sprites of themes that are neither previewed nor saved. Save
 * turns one side's previews into saved themes and then writes the data. The inside side holds
 * walls, lights, counter tops and front panels; the outside side holds doors, awnings, windows and
 * buildings.
 */
using System.Collections.Generic;
using DRAVEDEX.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one theme group per category and paints the themed images of the bakery and the outside
/// from each group's current theme.
/// </summary>
public class ThemeController : MonoBehaviour
{
    public static ThemeController SharedInstance;

    public enum ThemeCategory
    {
        Undefined,
        Walls,
        Lights,
        CounterTops,
        FrontPanels,
        Doors,
        Awnings,
        Windows,
        Buildings
    }

    [Header("Inside")]
    public ThemeGroup Walls;
    public ThemeGroup Lights;
    public ThemeGroup CounterTops;
    public ThemeGroup FrontPanels;
    [Header("Outside")]
    public ThemeGroup Doors;
    public ThemeGroup Awnings;
    public ThemeGroup Windows;
    public ThemeGroup Buildings;

    /// <summary>
    /// The active content pack brings its own wallpaper, so the walls tab offers no themes.
    /// </summary>
    public bool HasOverride_Walls
    {
        get { return ContentPackController.SharedInstance.CurrentPackManager != null; }
    }

    void Awake()
    {
        SharedInstance = this;
    }

    void Start()
    {
        //paint the saved themes
        UpdateThemes();
    }

    /// <summary>
    /// Groups one side of the customise screen; any other type gives an empty array, so Save then
    /// only writes the data.
    /// </summary>
    ThemeGroup[] GetThemeGroups(CustomizeBakery.CustomizeType customizeType)
    {
        switch (customizeType)
        {
            case CustomizeBakery.CustomizeType.Inside: return new ThemeGroup[] { Walls, Lights, CounterTops, FrontPanels };
            case CustomizeBakery.CustomizeType.Outside: return new ThemeGroup[] { Doors, Awnings, Windows, Buildings };
        }
        return new ThemeGroup[0];
    }

    /// <summary>
    /// Builds a new list on each call: the four inside groups, then the four outside groups, eight
    /// in all.
    /// </summary>
    List<ThemeGroup> AllThemeGroups()
    {
        List<ThemeGroup> groups = new List<ThemeGroup>(GetThemeGroups(CustomizeBakery.CustomizeType.Inside));
        groups.AddRange(GetThemeGroups(CustomizeBakery.CustomizeType.Outside));
        return groups;
    }

    public ThemeGroup GetThemeGroup(ThemeCategory category)
    {
        switch (category)
        {
            case ThemeCategory.Walls: return Walls;
            case ThemeCategory.Lights: return Lights;
            case ThemeCategory.CounterTops: return CounterTops;
            case ThemeCategory.FrontPanels: return FrontPanels;
            case ThemeCategory.Doors: return Doors;
            case ThemeCategory.Awnings: return Awnings;
            case ThemeCategory.Windows: return Windows;
            case ThemeCategory.Buildings: return Buildings;
        }
        // Undefined gives null, so the methods below need one of the eight real categories.
        return null;
    }

    public bool HasAvailableToUnlock(ThemeCategory category)
    {
        return GetThemeGroup(category).themeList.Exists(theme => !theme.IsUnlocked);
    }

    public ThemeData GetRandomLockedTheme(ThemeCategory category)
    {
        List<ThemeData> lockedThemes = GetThemeGroup(category).themeList.FindAll(theme => !theme.IsUnlocked);
        if (lockedThemes.Count == 0)
            return null;
        // Random.Range with ints excludes its upper bound, so with three locked themes the index
        // is 0, 1 or 2.
        return lockedThemes[Random.Range(0, lockedThemes.Count)];
    }

    /// <summary>
    /// Paints every themed image from its group's previewed theme, or the saved one.
    /// </summary>
    public void UpdateThemes()
    {
        foreach (ThemeGroup group in AllThemeGroups())
        {
            ThemeData theme = group.CurrentTheme(true);
            for (int i = 0; i < group.images.Count; i++)
            {
                // The image is copied to a local so that each sprite callback sets its own image,
                // even if the callback runs after the loop has moved on.
                Image image = group.images[i];
                theme.RequestSprite(i, sprite => image.sprite = sprite);
            }
        }
    }

    public void ReleaseIfNotActive()
    {
        foreach (ThemeGroup group in AllThemeGroups())
        {
            foreach (ThemeData theme in group.themeList)
            {
                // Only themes that are neither saved nor previewed give up their sprites.
                if (theme != group.CurrentTheme() && theme != group.CurrentTheme(true))
                    theme.ReleaseSprites();
            }
        }
    }

    /// <summary>
    /// Makes the previews of the side's groups their saved themes.
    /// </summary>
    public void Save(CustomizeBakery.CustomizeType customizeType)
    {
        foreach (ThemeGroup group in GetThemeGroups(customizeType))
            group.SelectTheme(group.CurrentTheme(true), false);
        DataController.Save();
        Debug.Log("Saved " + customizeType + " themes.");
    }

    public int CountAllPremiumThemes()
    {
        int count = 0;
        foreach (ThemeGroup group in AllThemeGroups())
            count += group.themeList.FindAll(theme => theme.requiresPremium).Count;
        return count;
    }
}
