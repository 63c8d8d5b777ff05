/*
 * Keeps a list of InventoryItem stacks for one game object and works with the shared
 * Inventories.Controller, which supplies the stored list and performs the actual write once
 * saveRequested is set. LoadInventory must run first, because every mutating method and most
 * queries log a warning and refuse until it sets isLoaded. Loading scans two legacy PlayerPrefs
 * key layouts, takes the current list from the controller, appends any migrated stacks and
 * requests an immediate save. Add fills existing stacks with the same item and seed before taking
 * new numbered slots and splits quantities over inventoryStackLimit. _Merge combines or swaps
 * stacks by slot number, and Add, Remove and Merge raise OnInventoryChange after they change the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRAVEDEX.Game.InventorySystem
{
    public class InventorySystem : MonoBehaviour
    {
        /// <summary>
        /// When false, InventoryID and the legacy tag pass dataPrefixTag through the controller's
        /// CustomDataPrefixTag instead of using it directly.
        /// </summary>
        public bool globalInventory = true; //determines whether or not the inventory will be based off player or local game object

        /// <summary>
        /// Also bounds getAvailableSlot and limits the legacy scan in LoadInventory to this many
        /// indexes.
        /// </summary>
        [Tooltip("0 for Unlimited")]
        public int maxNumberOfSlots;

        public string dataPrefixTag = "Inventory";

        public bool autoGenerateSeed = true;

        /// <summary>
        /// Replaced by the list from the controller's inventoryData during LoadInventory.
        /// </summary>
        public List<InventoryItem> inventory;
        
        /// <summary>
        /// Awake clears it, LoadInventory resets it on entry and sets it once the list is in place;
        /// the guarded methods check it first.
        /// </summary>
        [HideInInspector]
        public bool isLoaded = false;
        
        public delegate void OnInventoryChangeEvent();
        /// <summary>
        /// Raised only when it has subscribers, after Add, Remove or Merge changes the list.
        /// </summary>
        public event OnInventoryChangeEvent OnInventoryChange;

        private void Awake()
        {
            isLoaded = false;
        }

        /// <summary>
        /// Key prefix under DataController.DataPrefix; used both to fetch the controller's list and
        /// as one of the two legacy PlayerPrefs prefixes.
        /// </summary>
        public string InventoryID
        {
            get
            {
                if(globalInventory)
                {
                    return Data.DataController.DataPrefix + dataPrefixTag;
                }
                else
                {
                    return Data.DataController.DataPrefix +  Inventories.Controller.CustomDataPrefixTag(dataPrefixTag);
                }
            }
        }

        //DEPRECATED (For legacy reasons)
        public string ppTagDeprecated()
        {
            // Makes the same choice as InventoryID but without DataController.DataPrefix, matching
            // the other legacy key layout.
            if (globalInventory)
            {
                return dataPrefixTag;
            }
            else
            {
                return Inventories.Controller.CustomDataPrefixTag(dataPrefixTag);
            }
        }

        public void LoadInventory()
        {
            isLoaded = false;
            Debug.Log(this.gameObject.name + ": *** Loading Inventory ***");

            // Legacy keys are numbered from 1.
            int index = 1;
            // Counts indexes where neither legacy prefix held a usable stack; with no slot limit
            // the scan stops once this exceeds 10, after the eleventh such index, whether or not
            // they are consecutive.
            int attempts = 0;

            //LEGACY MIGRATION
            List<InventoryItem> oldDataFoundKey = new List<InventoryItem>();
            List<InventoryItem> olderDataFoundKey = new List<InventoryItem>();


            do
            {
                int empty = 0;

                InventoryItem ii = new InventoryItem();
                // A failed load also covers a hash present with zero quantity, which is counted as
                // empty.
                if (ii.LoadOldPPData(ppTagDeprecated(), index, autoGenerateSeed))
                {
                    print("Found Older Deprecated Inventory item " + ii.itemHash);
                    olderDataFoundKey.Add(ii);
                }
                else
                {
                    empty++;
                }

                ii = new InventoryItem();
                if (ii.LoadOldPPData(this.InventoryID, index, autoGenerateSeed))
                {
                    print("Found Deprecated Inventory item " + ii.itemHash);
                    oldDataFoundKey.Add(ii);
                }
                else
                {
                    empty++;
                }

                // Only an index empty under both prefixes counts toward the stop condition.
                if (empty >= 2)
                    attempts++;

                index++;

                // With a slot limit the while condition stays true, so only this break ends the
                // scan, e.g. a limit of 20 reads exactly indexes 1 to 20.
                if (index > this.maxNumberOfSlots && this.maxNumberOfSlots > 0)
                    break;
            }

            while (attempts <= 10 || this.maxNumberOfSlots > 0);

            // Current data comes from the controller; legacy stacks are appended to it afterwards.
            inventory = Inventories.Controller.inventoryData.GetInventory(this.InventoryID, true);

            bool addedDataMigration = false;
            foreach(InventoryItem ii in olderDataFoundKey)
            {
                // The clone joins the list while the original deletes its PlayerPrefs keys; -1
                // makes that delete use the slot read from PlayerPrefs.
                InventoryItem newII = ii.Clone();
                inventory.Add(newII);
                addedDataMigration = true;

                print("Deleting older Inventory item data for " + ii.itemHash);
                ii.DeleteOldPPData(ppTagDeprecated(), -1);
            }

            foreach (InventoryItem ii in oldDataFoundKey)
            {
                InventoryItem newII = ii.Clone();
                inventory.Add(newII);
                addedDataMigration = true;

                print("Deleting old Inventory item data for " + ii.itemHash);
                ii.DeleteOldPPData(InventoryID, -1);
            }

            // Set before SaveInventory, which refuses to run while isLoaded is false.
            isLoaded = true;
            if(addedDataMigration)
            {
                // Passing true asks the controller to reset its save delay so the migrated stacks
                // are stored promptly.
                SaveInventory(true);
            }
            
            Debug.Log(this.gameObject.name + ": *** Inventory Loaded! ***");
        }

        /// <summary>
        /// Only flags the controller and may reset its delay; no data is written here.
        /// </summary>
        public void SaveInventory(bool now = false)
        {
            if(!isLoaded)
            {
                Debug.LogWarning("Inventory has not been loaded. Cannot Save.");
                return;
            }

            if (now)
                Inventories.Controller.ResetSaveDelay();

            Inventories.Controller.saveRequested = true;
        }

        public void DeleteInventory()
        {
            if(!isLoaded)
            {
                Debug.LogWarning("Inventory has not been loaded. Cannot Delete.");
                return;
            }

            Debug.Log(this.gameObject.name + ": *** Deleting Inventory ***");

            // Clears the local list and asks the controller to drop the stored inventory before
            // requesting a save.
            inventory.Clear();
            Inventories.Controller.inventoryData.DeleteInventory(this.InventoryID);
            SaveInventory();

            Debug.Log(this.gameObject.name + ": *** Inventory Deleted! ***");
        }

        /// <summary>
        /// Wraps a raw Item in a new stack; a seed of 0 is kept, unlike Load, which may replace a
        /// zero seed.
        /// </summary>
        public bool Add(Item item, int quantity = 1, int seed = 0, bool flagNewItem = true)
        {
            InventoryItem ii = new InventoryItem();
            ii.itemHash        = item.hashName;
            ii.quantity        = quantity;
            ii.seed            = seed;

            return this.Add(ii, flagNewItem);
        }

        /// <summary>
        /// Returns false when not loaded, or when the slot-limit check marks the inventory full and
        /// no existing stack absorbs the whole quantity.
        /// </summary>
        public bool Add(InventoryItem ii, bool flagNewItem = true)
        {
            if (!isLoaded)
            {
                Debug.LogWarning("Inventory has not been loaded. Cannot Add.");
                return false;
            }

            // Set when the list already holds maxNumberOfSlots stacks, or when ceil(quantity /
            // stackLimit) + Count exceeds the limit, e.g. quantity 25, limit 10 and 8 of 10 slots
            // used give 3 + 8 = 11.
            bool isFull = false;

            // Set on the incoming stack; an existing stack that takes units from it gets the same
            // flag.
            ii.flagNewItem = flagNewItem;

            //Inventory has been limited to a maximum number of slots
            if (maxNumberOfSlots > 0)
            {
                //Adding this item would return in a full number of Inventory Slots (Technically not full, but you wouldn't know until the item is added.)
                if (inventory.Count >= maxNumberOfSlots)
                    isFull = true;

                //Adding the item wouldn't exceed the Inventory Slot count, but the quantity would exceed the Inventory Slot count - Return False if so.
                if (ii.item.inventoryStackLimit > 0 && (ii.quantity + ii.item.inventoryStackLimit - 1) / ii.item.inventoryStackLimit + inventory.Count > maxNumberOfSlots)
                    isFull = true;
            }
            
            // Existing stacks are tried only when the quantity is below the stack limit or the
            // limit is 0, e.g. with limit 10, adding exactly 10 goes straight to a new slot.
            if(ii.quantity < ii.item.inventoryStackLimit || ii.item.inventoryStackLimit == 0)
            {
                //Find Inventory Item by Reference
                foreach (InventoryItem i in inventory)
                {
                    // Stacks combine only when they resolve to the same Item and carry the same
                    // seed.
                    if (i.item == ii.item && i.seed == ii.seed)
                    {
                        // The whole quantity fits, so it is added here and Add returns without
                        // taking a slot.
                        if ((i.quantity + ii.quantity) <= i.item.inventoryStackLimit || i.item.inventoryStackLimit == 0)
                        {
                            i.quantity += ii.quantity;
                            Debug.Log(this.gameObject.name + ": " + i.name + " has increased quantity. [ +" + ii.quantity + " ]");
                            i.flagNewItem = flagNewItem;
                            SaveInventory();
                            if (OnInventoryChange != null && OnInventoryChange.GetInvocationList().Length > 0)
                                OnInventoryChange();
                            return true;
                        }
                        else
                        {
                            // A stack already at its limit is passed over and the loop moves on.
                            if (i.quantity >= i.item.inventoryStackLimit && i.item.inventoryStackLimit > 0)
                            {
                                Debug.Log("Skipping full stack... ");
                            }
                            else
                            {
                                if (!isFull)
                                {
                                    if (i.item.inventoryStackLimit > 0)
                                    {
                                        // Tops this stack up to the limit and carries the rest,
                                        // e.g. stack 7 plus 5 with limit 10 gives 10 and a
                                        // remainder of 2, which later matching stacks or a new
                                        // slot then take.
                                        int remainder = i.quantity + ii.quantity - i.item.inventoryStackLimit;
                                        i.quantity = i.item.inventoryStackLimit;
                                        ii.quantity = remainder;
                                        Debug.Log(this.gameObject.name + ": " + i.name + " has reached a max quantity of " + i.quantity + ". Adding difference of +" + remainder + "...");
                                        i.flagNewItem = flagNewItem;
                                        SaveInventory();

                                        if (ii.quantity <= 0)
                                        {
                                            if (OnInventoryChange != null && OnInventoryChange.GetInvocationList().Length > 0)
                                                OnInventoryChange();
                                            return true;
                                        }

                                    }
                                }
                            }
                        }

                    }
                }
            }

            //Add Item to Inventory List

            if (!isFull)
            {
                // A quantity over the limit is split: this stack keeps the limit and a recursive
                // Add takes the rest, splitting again if needed. That call runs before this stack
                // gets its slot, so the remainder stacks take the lower free slots.
                if(ii.quantity > ii.item.inventoryStackLimit && ii.item.inventoryStackLimit > 0)
                {
                    //Item quanitity has exceeded the max quantity.
                    //Need to add an additional slot for that quantity difference.
                    int remainder = ii.quantity - ii.item.inventoryStackLimit;
                    ii.quantity = ii.item.inventoryStackLimit;
                    Debug.Log(this.gameObject.name + ": " + ii.name + " has reached a max quantity of " + ii.quantity + ". Adding difference of +" + remainder + "...");

                    InventoryItem newII = ii.Clone();
                    newII.quantity = remainder;
                    this.Add(newII);
                }


                // Lowest free slot number; getAvailableSlot returns 0 if none is free within the
                // limit.
                ii.slot = getAvailableSlot();
                inventory.Add(ii);
                SaveInventory();
                
                if (ii.item.inventoryStackLimit == 0)
                {
                    Debug.Log(this.gameObject.name + ": " + ii.name + " has been added. [ " + ii.quantity + " ]");
                }
                else
                {
                    Debug.Log(this.gameObject.name + ": " + ii.name + " has been added. [ " + ii.quantity + " / " + ii.item.inventoryStackLimit + " ]");
                }



                if (OnInventoryChange != null && OnInventoryChange.GetInvocationList().Length > 0)
                    OnInventoryChange();

                return true;
            }
            else
            {
                // Reached when isFull; the rejected stack is passed to the controller's
                // InventoryFullAlert.
                Debug.LogWarning(this.gameObject.name + ": Inventory Full! Cannot add item.");

                //Send off to the Inventories Controller to alert the player
                Inventories.Controller.InventoryFullAlert(ii);

                return false;
            }
            
        }

        /// <summary>
        /// With itemIsExact the given stack object itself loses quantityIfExactToRemove. Otherwise,
        /// or when that object is not in the list, the first stack of the same Item loses
        /// ii.quantity. Any shortfall is taken from further stacks by recursion, and the method
        /// returns true once one stack was reduced.
        /// </summary>
        public bool Remove(InventoryItem ii, bool itemIsExact = false, int quantityIfExactToRemove = 1)
        {
            if (!isLoaded)
            {
                Debug.LogWarning("Inventory has not been loaded. Cannot Remove.");
                return false;
            }

            if (itemIsExact)
            {
                if (inventory.Contains(ii))
                {
                    ii.quantity -= quantityIfExactToRemove;
                    Debug.Log(this.gameObject.name + ": " + ii.name + " has decreased quantity. [ -" + quantityIfExactToRemove + " ] - Exact Item");
                    if (ii.quantity <= 0)
                    {
                        // A negative quantity is the amount this stack could not cover, e.g. stack
                        // 3 minus 5 leaves -2, so 2 more are removed from another stack of the
                        // same item.
                        int extraStack = Mathf.Abs(ii.quantity);
                        
                        Debug.Log(this.gameObject.name + ": " + ii.name + " has been removed. [ Exact Item ]");
                        inventory.Remove(ii);

                        if(extraStack > 0)
                        {
                            InventoryItem remainderII = new InventoryItem();
                            remainderII.itemHash = ii.itemHash;
                            remainderII.quantity = extraStack;
                            this.Remove(remainderII, false, 1);
                        }

                    }
                    SaveInventory();

                    if (OnInventoryChange != null && OnInventoryChange.GetInvocationList().Length > 0)
                        OnInventoryChange();

                    return true;
                }
                else
                {
                    Debug.LogWarning(this.gameObject.name + ": Unable to remove exact reference. (Continuing to find item of same type)");
                }
            }

            //loop through inventory looking for reference to item specified
            foreach(InventoryItem i in inventory)
            {
                // Matches by Item only; the seed is ignored here, unlike in Add.
                if(i.item == ii.item)
                {
                    i.quantity -= ii.quantity;
                    Debug.Log(this.gameObject.name + ": " + i.name + " has decreased quantity. [ -" + ii.quantity + " ]");
                    if (i.quantity <= 0)
                    {
                        int extraStack = Mathf.Abs(i.quantity);

                        Debug.Log(this.gameObject.name + ": " + i.name + " has been removed. [ " + extraStack + " Excess ]");
                        // The list changes inside this foreach, so the method has to return before
                        // the loop resumes, as it does below; the recursive call starts a fresh
                        // loop.
                        inventory.Remove(i);

                        if (extraStack > 0)
                        {
                            // Reuses the caller's ii, so after the call its quantity holds the
                            // last shortfall rather than the requested amount.
                            ii.quantity = extraStack;
                            this.Remove(ii, false, 1);
                        }
                    }
                    SaveInventory();
                    if (OnInventoryChange != null && OnInventoryChange.GetInvocationList().Length > 0)
                        OnInventoryChange();
                    return true;
                }
            }

            Debug.Log(this.gameObject.name + ": No item removed.");
            return false;
        }

        /// <summary>
        /// With ignoreQuantity, returns true as soon as any stack of the same Item exists;
        /// otherwise sums all such stacks and compares with ii.quantity, e.g. stacks of 4 and 3
        /// satisfy a request for 7.
        /// </summary>
        public bool Has(InventoryItem ii, bool ignoreQuantity = false, bool debug = false)
        {
            if (!isLoaded)
            {
                Debug.LogWarning("Inventory has not been loaded. Cannot Check.");
                return false;
            }

            int totalCount = 0;
            foreach(InventoryItem i in inventory)
            {
                if(i.item == ii.item)
                {
                    if (ignoreQuantity)
                        return true;
                    else
                        totalCount += i.quantity;
                }
            }

            if (ignoreQuantity)
                return false;

            if(debug)
                Debug.Log(this.gameObject.name + ": " + ii.name + " x" + totalCount);
            if (totalCount >= ii.quantity)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Unlike the other queries, does not check isLoaded; sums all stacks of the same Item
        /// regardless of seed.
        /// </summary>
        public int Count(InventoryItem ii)
        {
            int totalCount = 0;
            foreach (InventoryItem i in inventory)
            {
                if (i.item == ii.item)
                {
                    totalCount += i.quantity;
                }
            }

            return totalCount;
        }

        /// <summary>
        /// Matches on the resolved Item's hashName, so callers can count by catalog key without
        /// building an InventoryItem.
        /// </summary>
        public int Count(string itemHashName)
        {
            int totalCount = 0;
            foreach (InventoryItem i in inventory)
            {
                if (i.item.hashName == itemHashName)
                {
                    totalCount += i.quantity;
                }
            }

            return totalCount;
        }

		/// <summary>
		/// Re-sorts by slot and raises OnInventoryChange only when _Merge reports a change.
		/// </summary>
		public bool Merge(int slotFrom, int slotTo)
		{
            if (!isLoaded)
            {
                Debug.LogWarning("Inventory has not been loaded. Cannot Merge.");
                return false;
            }

            if (_Merge(slotFrom, slotTo))
            {
                this.SortInventoryBySlot();

                if(OnInventoryChange != null && OnInventoryChange.GetInvocationList().Length > 0)
                    OnInventoryChange();

                return true;
            }
            else
            {                
                return false;
            }
		}

		/// <summary>
		/// Works on slot numbers, not list positions: an empty target slot receives the dragged
		/// stack, equal hash and seed combine up to the stack limit, and anything else swaps slots.
		/// </summary>
		private bool _Merge(int slotFrom, int slotTo)
		{
            if (!isLoaded)
            {
                Debug.LogWarning("Inventory has not been loaded. Cannot Merge.");
                return false;
            }

            //The item dragged from this slot
            InventoryItem ii1 = findInventoryItemInSlot(slotFrom);

            //The item being merged to
            InventoryItem ii2 = findInventoryItemInSlot(slotTo);

            if (ii2 == null && ii1 != null)
            {
                ii2 = new InventoryItem();
                ii2.slot = ii1.slot; //set slot of new item to be merged TO

                // Moving into an empty slot is only a slot change on the dragged stack.
                ii1.slot = slotTo; //reassign the slot of the item being dragged into the new slot

                SaveInventory();

                return true;
            }
            
            // Dropping a stack onto its own slot changes nothing.
            if(ii1 != null && ii2 != null && ii1 != ii2)
            {
                if(ii1.itemHash == ii2.itemHash && ii1.seed == ii2.seed)
                {
                    // Over the limit, the target fills to the limit and the dragged stack keeps
                    // the rest, e.g. 8 onto 6 with limit 10 leaves 10 and 4.
                    if ((ii1.quantity + ii2.quantity) > ii2.item.inventoryStackLimit && ii2.item.inventoryStackLimit > 0)
                    {
                        int remainder = ii1.quantity + ii2.quantity - ii2.item.inventoryStackLimit;
                        ii2.quantity = ii2.item.inventoryStackLimit;
                        ii1.quantity = remainder;

                        SaveInventory();

                        return true;
                    }
                    else
                    {
                        // The quantity fits or the limit is 0: the target takes everything and the
                        // emptied source leaves the list.
                        ii2.quantity = ii2.quantity + ii1.quantity;

                        ii1.quantity = 0;

                        inventory.Remove(ii1);

                        SaveInventory();

                        return true;
                    }
                }
                else
                {
                    // Different item or seed: the two stacks trade slot numbers.
                    int tempI1Slot = ii1.slot;
                    int tempI2Slot = ii2.slot;
                                        
                    ii1.slot = tempI2Slot;

                    ii2.slot = tempI1Slot;

                    SaveInventory();
                    return true;
                }
            }

            // No stack in slotFrom, or both slots holding the same stack, means nothing changed.
            return false;
            
        }

        public void SortInventoryBySlot()
        {
            if (!isLoaded)
            {
                Debug.LogWarning("Inventory has not been loaded. Cannot Sort.");
                return;
            }

            // Ascending by slot; List.Sort is not stable, so stacks sharing a slot may appear in
            // any order.
            inventory.Sort((InventoryItem i1, InventoryItem i2) => i1.slot.CompareTo(i2.slot));
        }

        /// <summary>
        /// Probes from slot 1 upward for the first number no stack uses, e.g. slots 1, 2 and 4
        /// taken give 3. Returns 0 when every slot up to maxNumberOfSlots (or 99999999 when
        /// unlimited) is taken, and also when not loaded.
        /// </summary>
        public int getAvailableSlot()
        {
            if (!isLoaded)
            {
                Debug.LogWarning("Inventory has not been loaded.");
                return 0;
            }

            int availableSlot = 0;
            
            int index = 1;
            do
            {
                bool isOccupied = false;
                foreach (InventoryItem foundItem in this.inventory)
                {
                    if (foundItem.slot == index)
                    {
                        isOccupied = true;
                        break;
                    }
                }

                if (!isOccupied)
                {
                    availableSlot = index;
                    break;
                }

                index++;
            }

            while (index <= 99999999
                && (this.maxNumberOfSlots <= 0 || index <= this.maxNumberOfSlots));

            return availableSlot;
        }

        /// <summary>
        /// True when no stack uses slotNum; any number is accepted, including ones beyond
        /// maxNumberOfSlots.
        /// </summary>
        public bool isSlotAvailable(int slotNum)
        {
            if (!isLoaded)
            {
                Debug.LogWarning("Inventory has not been loaded.");
                return false;
            }

            foreach (InventoryItem foundItem in this.inventory)
            {
                if (foundItem.slot == slotNum)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first stack whose slot equals slotNum, or null when there is none or the
        /// inventory is not loaded.
        /// </summary>
        public InventoryItem findInventoryItemInSlot(int slotNum)
        {
            if(!isLoaded)
            {
                Debug.LogWarning("Inventory has not been loaded.");
                return null;
            }

            foreach (InventoryItem foundItem in this.inventory)
            {
                if (foundItem.slot == slotNum)
                {
                    return foundItem;
                }
            }

            return null;
        }
    }
}
