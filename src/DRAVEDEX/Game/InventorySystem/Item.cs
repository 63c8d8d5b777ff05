/*
 * Catalog item holding the display name that InventoryItem.name returns and the stack cap
 * InventorySystem uses to split and merge stacks.
 */
using DRAVEDEX.Data;
using UnityEngine;

namespace DRAVEDEX.Game.InventorySystem
{
    public class Item : CatalogObject
    {
        [Header("Item Data")]
        public string itemName = "";

        [Tooltip("0 for Unlimited Stacking")]
        public int inventoryStackLimit = 0;
    }
}
