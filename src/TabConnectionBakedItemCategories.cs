/*
 * Connection entry that links its tab button to a baked item category.
 */
using UnityEngine;

[System.Serializable]
public class TabConnectionBakedItemCategories : TabConnection
{
    public BakedItem.Categories category;
}
