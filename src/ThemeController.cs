using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.UI.PopupManagerSystem;
using DRAVEDEX.Game.Achievements;

public class ThemeController : MonoBehaviour
{
    public static ThemeController SharedInstance;
    public ThemeGroup Walls;
    public ThemeGroup Lights;
    public ThemeGroup CounterTops;
    public ThemeGroup FrontPanels;
    public ThemeGroup Doors;
    public ThemeGroup Awnings;
    public ThemeGroup Windows;
    public ThemeGroup Buildings;
    public bool HasOverride_Walls;
    public ThemeGroup GetThemeGroup(ThemeCategory category) { return default; }
    public bool HasAvailableToUnlock(ThemeCategory category) { return default; }
    public ThemeData GetRandomLockedTheme(ThemeCategory category) { return default; }
    public void UpdateThemes() { }
    public void ReleaseIfNotActive() { }
    public void Save(CustomizeBakery.CustomizeType customizeType) { }
    public int CountAllPremiumThemes() { return default; }
    public enum ThemeCategory
    {
        Undefined,
        Walls,
        Doors,
    }
}
