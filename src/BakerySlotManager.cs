using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;

/// <summary>
/// Shows the bakery's stock on its shelves: every Inventory.Bakery stack in a slot of its item's
/// slot type, a slot's preferred item first, and the snacks in the fridge and snack basket. Empty
/// shelf slots offer to place hidden stock; empty fridge and basket slots offer a restock.
/// </summary>
public class BakerySlotManager : MonoBehaviour
{
    [Header("References")]
    public List<Slot> slots;
    public GameObject prefabPlaceItemButton;
    public POPUP_ItemSelected popupItemSelected;
    public POPUP_EditItemPrice popupEditItemPrice;

    [HideInInspector]
    public Slot lastSlotPressed;
    [HideInInspector]
    public bool AreSlotsLoaded;

    private List<SlotObject> slotObjects = new List<SlotObject>();
    private List<string> orderItems = new List<string>();    // Items to take for the open order

    void OnEnable()
    {
        Inventory.Bakery.OnInventoryChange += HandleOnInventoryChange;
        Inventory.Snacks.OnInventoryChange += HandleOnInventoryChange;
        // Waits for the slots to load their preferred items
        StartCoroutine(delayRefresh(0.1f));
    }

    void OnDisable()
    {
        Inventory.Bakery.OnInventoryChange -= HandleOnInventoryChange;
        Inventory.Snacks.OnInventoryChange -= HandleOnInventoryChange;
    }

    void HandleOnInventoryChange()
    {
        StartCoroutine(delayRefresh(0.01f));
    }

    public IEnumerator delayRefresh(float delay)
    {
        yield return new WaitForSeconds(delay);
        Refresh();
    }

    public void Refresh()
    {
        slotObjects.Clear();
        Dictionary<Slot, InventoryItem> shown = new Dictionary<Slot, InventoryItem>();
        List<InventoryItem> stacks = new List<InventoryItem>(Inventory.Bakery.inventory);
        stacks.AddRange(Inventory.Snacks.inventory);

        // A slot's preferred item first, then any slot of the item's type
        foreach (Slot slot in slots)
        {
            InventoryItem stack = stacks.Find(ii => ii.item == slot.PreferredItem);
            if (slot.PreferredItem != null && stack != null && IsSlotUnlocked(slot))
            {
                shown[slot] = stack;
                stacks.Remove(stack);
            }
        }
        foreach (InventoryItem stack in stacks)
        {
            Slot slot = slots.Find(s => !shown.ContainsKey(s) && s.slotType == ((SlotItem)stack.item).slotType && IsSlotUnlocked(s));
            if (slot != null)
            {
                shown[slot] = stack;
            }
            else if (stack.item is BakedItem)
            {
                // No room on the shelves: kept with the hidden stock
                int quantity = stack.quantity;
                Inventory.Bakery.Remove(stack, true, quantity);
                Inventory.BakeryHidden.Add(stack.item, quantity);
            }
        }

        foreach (Slot slot in slots)
        {
            slot.ClearSlot();
            slot.ObjSelectorButton = null;

            if (shown.TryGetValue(slot, out InventoryItem stack))
            {
                SlotObject slotObject = Instantiate(((SlotItem)stack.item).prefabBakerySlotObject, slot.transform).GetComponent<SlotObject>();
                slotObject.inventoryItem = stack;
                slotObject.objOrderIndicator.SetActive(orderItems.Contains(stack.itemHash));
                slotObjects.Add(slotObject);
            }
            else if (slot.slotType == Slot.SlotType.Fridge || slot.slotType == Slot.SlotType.SnackBasket)
            {
                SnackItem snack = slot.PreferredItem as SnackItem;
                if (snack != null && IsSlotUnlocked(slot))
                {
                    slot.ObjSelectorButton = Instantiate(prefabPlaceItemButton, slot.transform);
                    slot.ObjSelectorButton.GetComponent<Button>().onClick.AddListener(() => RestockSnack(snack));
                }
            }
            else
            {
                slot.ObjSelectorButton = Instantiate(prefabPlaceItemButton, slot.transform);
                slot.ObjSelectorButton.GetComponent<Button>().onClick.AddListener(slot.SlotSelectedForItemPlacement);
            }
        }

        AreSlotsLoaded = true;
    }

    /// <summary>
    /// The fridge and the snack basket are there once their upgrade is unlocked.
    /// </summary>
    bool IsSlotUnlocked(Slot slot)
    {
        if (slot.slotType == Slot.SlotType.Fridge)
            return BakeryController.SharedInstance.upgradeSnackFridge.isUnlocked;
        if (slot.slotType == Slot.SlotType.SnackBasket)
            return BakeryController.SharedInstance.upgradeSnackBasket.isUnlocked;
        return true;
    }

    /// <summary>
    /// Buys one stack of the snack at its restock price.
    /// </summary>
    void RestockSnack(SnackItem snack)
    {
        Money cost = snack.restockPrice;
        if (!PlayerDataController.SharedInstance.playerMoney.canAfford(cost))
        {
            GameController.SharedInstance.PopupNotEnoughMoney(cost, "to restock " + snack.itemName + ".");
            return;
        }

        PlayerDataController.SharedInstance.playerMoney.takeMoney(cost);
        Inventory.Snacks.Add(snack, snack.inventoryStackLimit);
    }

    public void ClearPlaceSlotAvailableButtons()
    {
        foreach (Slot slot in slots)
        {
            slot.ObjSelectorButton = null;
        }
    }

    public bool isAvailableOnShelf(InventoryItem item)
    {
        return slotObjects.Exists(so => so != null && so.inventoryItem.itemHash == item.itemHash);
    }

    /// <summary>
    /// Marks the item's shelf objects as the ones to take for the open order, unless the line is
    /// unavailable (not in stock or already collected).
    /// </summary>
    public void NewOrder(InventoryItem item, bool unavailable)
    {
        orderItems.Remove(item.itemHash);
        if (!unavailable)
        {
            orderItems.Add(item.itemHash);
        }
        MarkOrderItems();
    }

    public void ClearOrder()
    {
        orderItems.Clear();
        MarkOrderItems();
    }

    void MarkOrderItems()
    {
        foreach (SlotObject slotObject in slotObjects)
        {
            if (slotObject != null)
                slotObject.objOrderIndicator.SetActive(orderItems.Contains(slotObject.inventoryItem.itemHash));
        }
    }
}
