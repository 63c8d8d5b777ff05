/*
 * Connection entry that links its tab button to a theme category.
 */
using UnityEngine;

[System.Serializable]
public class TabConnectionCustomizeBakery : TabConnection
{
    public ThemeController.ThemeCategory category;
}
