/*
 * Shows a scrolling list of inventory items as RecipeBar rows, optionally sorted, and reports the
 * row the player picks. Init must run before any selection: it stores the callback, empties the
 * list, sorts, spawns one row per item and then shows the popup. A row press goes to
 * callbackTrigger, which forwards the item to the stored callback and then closes through Exit, so
 * onExit fires after every choice.
 */
using DRAVEDEX.Game.InventorySystem;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Select Item popup similar to bakedItems in cookbook but from a list

public class POPUP_SelectItem : MonoBehaviour
{
    public enum SortingMode
    {
        Undefined,
        AZ,
        ZA,
        QuantityLowToHigh,
        QuantityHighToLow
    }

    public GameObject prefabRecipeBar;
    public ScrollRect scrollRect;
    public UnityEvent onExit;

    private Action<InventoryItem> callback;

    /// <summary>
    /// Sorts the caller's list in place, so its order stays changed afterwards; Undefined leaves
    /// the given order.
    /// </summary>
    public void Init(List<InventoryItem> inventoryItems, Action<InventoryItem> callback, SortingMode sortingMode = SortingMode.Undefined)
    {
        this.callback = callback;
        ClearContent();

        // Sorting
        switch (sortingMode)
        {
            case SortingMode.AZ:
                inventoryItems.Sort((i1, i2) => i1.item.itemName.CompareTo(i2.item.itemName));
                break;
            case SortingMode.ZA:
                inventoryItems.Sort((i1, i2) => i2.item.itemName.CompareTo(i1.item.itemName));
                break;
            case SortingMode.QuantityLowToHigh:
                // List.Sort is not stable, so items with equal quantities have no guaranteed
                // relative order.
                inventoryItems.Sort((i1, i2) => i1.quantity.CompareTo(i2.quantity));
                break;
            case SortingMode.QuantityHighToLow:
                inventoryItems.Sort((i1, i2) => i2.quantity.CompareTo(i1.quantity));
                break;
        }

        foreach (InventoryItem inventoryItem in inventoryItems)
        {
            GameObject obj = Instantiate(prefabRecipeBar, scrollRect.content);
            // Rows start unselected and pass the item's own quantity as the override, so a baked
            // item shows this stack's count instead of its total.
            obj.GetComponent<RecipeBar>().Init(inventoryItem, callbackTrigger, false, inventoryItem.quantity);
        }

        gameObject.SetActive(true);
    }

    private void ClearContent()
    {
        foreach (Transform child in scrollRect.content)
        {
            Destroy(child.gameObject);
        }
    }

    private void callbackTrigger(InventoryItem inventoryItem)
    {
        if (callback != null)
        {
            callback(inventoryItem);
        }

        Exit();
    }

    public void Exit()
    {
        onExit.Invoke();
    }



}
