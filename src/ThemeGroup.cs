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

[Serializable]
public class ThemeGroup
{
    public List<ThemeData> themeList;
    public string DescName;
    public ThemeData CurrentTheme(bool preview = false) { return default; }
    public void SelectTheme(ThemeData theme, bool flag) { }
    public void ResetPreview() { }
}
