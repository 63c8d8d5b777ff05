/*
 * Represents one invisible bakery display slot that remembers a preferred item, stored in
 * DataController under a key built from either its shelf and slot IDs or its slot type. On Start
 * it waits for DataController to finish loading, then restores the preference and keeps clearing
 * child objects each frame until the slot is empty. Selecting the slot opens an item popup
 * filtered to its type. Choosing an item records it as the new preference and moves that item's
 * whole stack from the hidden bakery inventory into the visible one.
 */
using System.Collections.Generic;
using DRAVEDEX;
using DRAVEDEX.Data;
using DRAVEDEX.Utility;
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class Slot : MonoBehaviour
{
	public enum SlotType
	{
		Undefined,
		Tray,
		Cake,
		Bread,
		Fridge,
		SnackBasket
	}

	[Header("Prefab Settings")]
	public SlotType slotType = SlotType.Undefined;

	[Header("Scene Settings")]
	[Tooltip("0 - Uses SlotType instead i.e. fridge, snack basket...")]
	public int ID_Shelf = 0;
	public int ID_Slot = 0;

	public bool ignoreNullPreferredWarning;


	// What the slot is currently storing.
	public SlotItem defaultPreferredItem;
	private SlotItem _preferredSlot;
	public SlotItem PreferredItem
	{
        get
        {
			// Null means no override, so assigning null falls back to defaultPreferredItem.
			if (_preferredSlot == null)
                return defaultPreferredItem;
			return _preferredSlot;
        }
		set
        {
			_preferredSlot = value;
        }
	}

	[HideInInspector]
	public bool isReady = false;

	private GameObject _objSelectorButton;
	public GameObject ObjSelectorButton
	{
		get
		{
			return _objSelectorButton;
		}
		set
		{
			// The slot owns at most one selector button, so replacing it destroys the old one.
			if (_objSelectorButton != null)
			{
				Destroy(_objSelectorButton);
			}

			_objSelectorButton = value;
		}
	}

	// Use this for initialization
	void Awake()
	{
		// Hides the container by zeroing its alpha; without an Image component this line throws.
		var simpleContainer = this.GetComponent<Image>();
		var color = simpleContainer.color;
		color.a = 0;
		simpleContainer.color = color;

		ClearSlot();
	}

	void Start()
	{
		Init();
	}

	void Init()
	{
		// If data is not loaded yet, Init subscribes itself and retries on load; unsubscribing
		// afterwards stops later loads from rerunning it.
		if (!DataController.IsLoaded) 
		{
			DataController.OnLoaded += Init;
			return; 
		}
		DataController.OnLoaded -= Init;

		LoadPreferredSlot();
		
		InitialClearCheck();
	}

	// Checks that we don't have a popup added to our slots for some odd reason
	private void InitialClearCheck()
	{
		// Update calls this every frame, but once isReady is set it returns at once.
		if (isReady) return;

		if (transform.childCount == 0)
		{
			isReady = true;
			return;
		}

		ClearSlot();
	}

	private void Update()
    {
		InitialClearCheck();
	}

	public void ClearSlot()
    {
		foreach (Transform slotObj in transform)
		{
			Destroy(slotObj.gameObject);
		}

		isReady = true;
	}

	public void LoadPreferredSlot()
    {
		// Reset to default
		PreferredItem = null;

		// A shelf ID of 0 or less keys by type, e.g. Fridge slot 3 reads "PreferredSlotFridge3",
		// whereas slot 2 on shelf 1 reads "PreferredSlot2Shelf1".
		if (ID_Shelf <= 0)
        {
			var preferredSlot = DataController.GetString($"PreferredSlot{slotType.ToString()}{ID_Slot.ToString()}", "");
			if (preferredSlot != "")
            {
				// Type-keyed slots try snack items first, while shelf-keyed slots try baked items
				// first.
				var snackItem = Catalog.Get<SnackItem>(preferredSlot);
				if (snackItem != null)
				{
					PreferredItem = snackItem;
					return;
				}
				
				var bakedItem = Catalog.Get<BakedItem>(preferredSlot);
				if (bakedItem != null)
                {
					PreferredItem = bakedItem;
					return;
                }

				// When neither catalog knows the stored name, the preference stays at its default.
				Debug.LogError($"Unable to find PreferredSlot{ID_Slot.ToString()}Shelf{ID_Shelf.ToString()} hash {preferredSlot}");
			}
        }
		else
		{
			var preferredSlot = DataController.GetString($"PreferredSlot{ID_Slot.ToString()}Shelf{ID_Shelf.ToString()}", "");

            if (preferredSlot != "") 
            {
				var bakedItem = Catalog.Get<BakedItem>(preferredSlot);
				if (bakedItem != null)
                {
					PreferredItem = bakedItem;
					return;
                }

				var snackItem = Catalog.Get<SnackItem>(preferredSlot);
				if (snackItem != null)
                { 
					PreferredItem = snackItem;
					return;
				}

				Debug.LogError($"Unable to find PreferredSlot{ID_Slot.ToString()}Shelf{ID_Shelf.ToString()} hash {preferredSlot}");
			}
		}
    }

	public void AddPreferredSlotOverride(SlotItem item)
	{
		if (item == null)
		{
			Debug.LogError("Unable to add preferred slot override - item is null!");
			return;
		}

		PreferredItem = item;

		// This key choice must match LoadPreferredSlot, or the saved override is never read back.
		if (ID_Shelf <= 0)
		{
			DataController.SetString($"PreferredSlot{slotType.ToString()}{ID_Slot.ToString()}", item.hashName);
        }
        else
        {
			DataController.SetString($"PreferredSlot{ID_Slot.ToString()}Shelf{ID_Shelf.ToString()}", item.hashName);
		}
	}
	

	public void RemovePreferredSlotOverride()
	{
		// Both possible keys are removed, so the override is cleared whichever scheme applies;
		// reloading then restores the default.
		DataController.RemoveString($"PreferredSlot{ID_Slot.ToString()}Shelf{ID_Shelf.ToString()}");
		DataController.RemoveString($"PreferredSlot{slotType.ToString()}{ID_Slot.ToString()}");
		DataController.Save();

		LoadPreferredSlot();
	}

	public void SlotSelectedForItemPlacement()
	{
		List<DRAVEDEX.Game.InventorySystem.InventoryItem> items = new List<DRAVEDEX.Game.InventorySystem.InventoryItem>();

        foreach (var item in Inventory.BakeryHidden.inventory)
        {
			// Only hidden-inventory entries whose slotType matches this slot are offered, and
			// ItemSelectedForSlot is the popup's callback.
			if ((item.item as BakedItem).slotType == slotType)
			{
				items.Add(item);
			}
        }

		GameController.SharedInstance.popupSelectItem.Init(items, ItemSelectedForSlot, POPUP_SelectItem.SortingMode.QuantityHighToLow);
	}

	public void ItemSelectedForSlot(DRAVEDEX.Game.InventorySystem.InventoryItem inventoryItem)
	{
		// Selections that are not SlotItems are ignored.
		if (inventoryItem.item is SlotItem finalItemToAdd)
		{
			SlotObject.selectedItemPlacingHash = finalItemToAdd.hashName;

			BakeryController.SharedInstance.bakerySlotManager.lastSlotPressed = this;
			AddPreferredSlotOverride(finalItemToAdd);

			// The entire stack moves at once, e.g. quantity 5 adds 5 to Bakery and removes 5 from
			// BakeryHidden.
			var quant = inventoryItem.quantity;
			Inventory.Bakery.Add(inventoryItem.item, quant, 0, true);
			Inventory.BakeryHidden.Remove(inventoryItem, true, quant);

			BakeryController.SharedInstance.bakerySlotManager.ClearPlaceSlotAvailableButtons();
			// The slot manager's refresh runs as a coroutine on this slot after a 0.01 second
			// delay.
			StartCoroutine(BakeryController.SharedInstance.bakerySlotManager.delayRefresh(0.01f));

			Achievements.Instance.numberOfTimesItemsMoved++;
			Achievements.Instance.SaveStats();
		}
	}
}
