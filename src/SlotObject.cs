using UnityEngine;
using DRAVEDEX.Game.InventorySystem;

/// <summary>
/// A stack of stock shown in a bakery slot (spawned by the slot manager from the item's
/// prefabBakerySlotObject). Pressing it takes it for the open order, or shows the item with its
/// pick up and edit price actions.
/// </summary>
public class SlotObject : MonoBehaviour
{
    /// <summary>
    /// The item just placed in a slot; its new slot object plays the placing effect once.
    /// </summary>
    public static string selectedItemPlacingHash;

    public GameObject objOrderIndicator;    // Shown while the open order asks for this item

    [HideInInspector]
    public InventoryItem inventoryItem;

    void Start()
    {
        if (inventoryItem.itemHash == selectedItemPlacingHash)
        {
            selectedItemPlacingHash = "";
            GetComponent<Animator>().SetTrigger("Place");
        }
    }

    public void ButtonPress()
    {
        OrderReceipt orderReceipt = BakeryController.SharedInstance.orderReceipt;
        if (orderReceipt.gameObject.activeSelf)
        {
            orderReceipt.BakeryItemSelected(inventoryItem);
            return;
        }

        BakeryController.SharedInstance.bakerySlotManager.popupItemSelected.Init(inventoryItem, PickUp, EditPrice, null);
    }

    /// <summary>
    /// Takes the whole stack off the shelf into the hidden stock.
    /// </summary>
    void PickUp()
    {
        int quantity = inventoryItem.quantity;
        Inventory.BakeryHidden.Add(inventoryItem.item, quantity);
        Inventory.Bakery.Remove(inventoryItem, true, quantity);
    }

    void EditPrice()
    {
        POPUP_EditItemPrice popupEditItemPrice = BakeryController.SharedInstance.bakerySlotManager.popupEditItemPrice;
        popupEditItemPrice.gameObject.SetActive(true);
        popupEditItemPrice.Init(inventoryItem);
    }
}
