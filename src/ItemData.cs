/*
 * Inventory item base that adds a sprite icon to Item.
 */
using UnityEngine;
using DRAVEDEX.Game.InventorySystem;
#pragma warning disable 108,414

public class ItemData : Item {
    public Sprite icon;
}
