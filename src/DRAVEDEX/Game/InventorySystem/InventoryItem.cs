/*
 * Holds one inventory stack (item hash, quantity, seed and slot) and persists it through
 * DataController under keys built as prefix, then slot index, then field name. The item property
 * resolves the hash through Catalog lazily and resolves it again whenever the hash changes,
 * falling back to a blank Item so the getter never returns null. Load first runs MigrateCheck,
 * which copies a matching PlayerPrefs entry into DataController and deletes the PlayerPrefs keys,
 * then reads the DataController keys. Save writes the four keys, or hands over to Delete when the
 * stack is empty. The ShouldSerialize methods return false for name, item and flagNewItem, so a
 * serializer that honours that convention skips them.
 */
using UnityEngine;
using DRAVEDEX.Data;

namespace DRAVEDEX.Game.InventorySystem
{
    #region Serializable Class

    [System.Serializable]
    public class InventoryItem
    {
        /// <summary>
        /// Catalog key of the item; the item property compares it with the cached Item's hashName
        /// to decide when to look the item up again.
        /// </summary>
        public string itemHash;

        public int quantity;

        /// <summary>
        /// Separates otherwise identical items; Load treats 0 as unset and may replace it with a
        /// value from GenerateSeed.
        /// </summary>
        public int seed;

        /// <summary>
        /// Slot number stored with the stack; Save and Delete use it as the key index when
        /// slotIndex is -1.
        /// </summary>
        public int slot;
        
        /// <summary>
        /// Not copied by Clone, not written by Save and excluded from serialization.
        /// </summary>
        public bool flagNewItem;

        /// <summary>
        /// Cache behind the item property, filled only by that getter.
        /// </summary>
        private Item _item;

        public string name
        {
            get
            {
                // Reads through the item property, so an unresolved hash gives the fallback Item's
                // itemName rather than a null reference.
                return item.itemName;
            }
        }

        public Item item
        {
            get
            {
                // Looks up again when nothing is cached or when itemHash has changed since the
                // last lookup, for example after Load assigns a new hash.
                if (_item == null || _item.hashName != itemHash)
                {
                    _item = Catalog.Get<Item>(itemHash);

                    // Fallback so callers never receive null; if its hashName differs from
                    // itemHash, the next access looks the hash up again.
                    if (_item == null)
                        _item = new Item();
                }

                return _item;
            }
        }

        #region Exclude From Serialization

        //do not serialize a reference to the item object, just its name
        public bool ShouldSerializename()
        {
            return false;
        }

        //do not serialize a reference to the item object, just its name
        public bool ShouldSerializeitem()
        {
            return false;
        }
        
        public bool ShouldSerializeflagNewItem()
        {
            return false;
        }
        #endregion

        public T GetItem<T>() where T : Item
        {
            // The as-cast yields null when the stored item is not a T, for example a fallback Item
            // requested as a subtype.
            T item = this.item as T;
            if (item == null)
                Debug.LogWarning("Unable to convert inventory item to item data type provided!");

            return item;
        }

        public InventoryItem()
        {
        }

        /// <summary>
        /// Copies only the four persisted fields; flagNewItem stays false and the cached Item
        /// refills on first access.
        /// </summary>
        public InventoryItem Clone()
        {
            return new InventoryItem()
            {
                slot       = slot,
                itemHash   = itemHash,
                quantity   = quantity,
                seed        = seed
            };
        }

        /// <summary>
        /// Returns true only when a hash was found and the quantity loaded is positive.
        /// </summary>
        public bool Load(string dataKey, int slotIndex, bool autoGenerateSeed = true)
        {
            if (string.IsNullOrEmpty(dataKey))
            {
                Debug.LogWarning("No prefix - ignoring inventory item load");
                return false;
            }

            bool result = false;
            // Runs before the read, so an entry that exists only in PlayerPrefs is already in
            // DataController when the hash is fetched.
            MigrateCheck(dataKey, slotIndex); //Migrate PP data to Data Controller if exists
            // Keys concatenate prefix, index and field, e.g. dataKey "Bag" and slot 3 give
            // "Bag3ItemHash".
            itemHash = DataController.GetString(dataKey + slotIndex.ToString() + "ItemHash", "", true);

            if(itemHash == "")
            {
                return false;
            }
            else if (item != null)
            {
                // The stored slot can differ from slotIndex; slotIndex is only the default when no
                // Slot key exists.
                slot = DataController.GetInt(dataKey + slotIndex.ToString() + "Slot", slotIndex, true);
                quantity = DataController.GetInt(dataKey + slotIndex.ToString() + "Quantity", 0, true);
                seed = DataController.GetInt(dataKey + slotIndex.ToString() + "Seed", 0, true);

                //always generate a new seed if usable inventory item and seed is 0 (0 is never a valid seed)
                //...and seed was not specified to be preserved
                if (seed == 0 && autoGenerateSeed)
                {
                    // Written back straight away so the next Load returns the same seed.
                    seed = GenerateSeed();
                    DataController.SetInt(dataKey + slotIndex.ToString() + "Seed", seed, true);
                }

                // A zero or negative quantity still fills the fields but makes Load report false.
                if (quantity > 0)
                    result = true;
            }
            else
            {
                Debug.LogWarning("ItemHash key found but item returned from Catalog is null!");
            }

            return result;
        }

        /// <summary>
        /// A slotIndex of -1 means the item's own slot field is used as the key index.
        /// </summary>
        public void Save(string dataKey, int slotIndex = -1)
        {
            if (string.IsNullOrEmpty(dataKey))
            {
                Debug.LogWarning("No prefix - ignoring inventory item save");
                return;
            }

            int savingSlot = 0;
            if (slotIndex == -1)
            {
                savingSlot = slot;
            }
            else
            {
                savingSlot = slotIndex;
            }


            // A stack with no quantity or no hash is never written; its keys are removed instead.
            if (quantity > 0 && !string.IsNullOrEmpty(itemHash))
            {
                Debug.Log("Manually Saving InventoryItem '" + itemHash + "'...");

                DataController.SetString(dataKey + savingSlot.ToString() + "ItemHash", itemHash, true);
                DataController.SetInt(dataKey + savingSlot.ToString() + "Quantity", quantity, true);
                // The slot field is stored as is, even when the key index savingSlot came from
                // slotIndex.
                DataController.SetInt(dataKey + savingSlot.ToString() + "Slot", slot, true);
                DataController.SetInt(dataKey + savingSlot.ToString() + "Seed", seed, true);
            }
            else
            {
                // Passes slotIndex through unchanged; Delete resolves -1 to the slot field the
                // same way.
                Delete(dataKey, slotIndex);
            }

        }

        public void Delete(string dataKey, int slotIndex = -1)
        {
            if (string.IsNullOrEmpty(dataKey))
            {
                Debug.LogWarning("No prefix - ignoring inventory item delete");
                return;
            }

            int deletingSlot = 0;

            if (slotIndex == -1)
            {
                deletingSlot = slot;
            }
            else
            {
                deletingSlot = slotIndex;
            }

            if (string.IsNullOrEmpty(itemHash))
            {
                Debug.Log("Manually Deleting InventoryItem " + deletingSlot.ToString());
            }
            else
            {
                Debug.Log("Manually Deleting InventoryItem " + deletingSlot.ToString() + "  ('" + itemHash + "')");
            }

            // Removes the same four fields that Save writes for the resolved index.
            DataController.RemoveString(dataKey + deletingSlot.ToString() + "ItemHash", true);

            DataController.RemoveInt(dataKey + deletingSlot.ToString() + "Quantity", true);

            DataController.RemoveInt(dataKey + deletingSlot.ToString() + "Slot", true);

            DataController.RemoveInt(dataKey + deletingSlot.ToString() + "Seed", true);
        }


        #region Deprecated

        /// <summary>
        /// Acts only when the PlayerPrefs ItemHash key exists. The old values are read without seed
        /// generation, so a zero seed is copied as is, and the PlayerPrefs keys at slotIndex are
        /// then deleted.
        /// </summary>
        private void MigrateCheck(string dataKey, int slotIndex)
        {
            if (PlayerPrefs.HasKey(dataKey + slotIndex.ToString() + "ItemHash"))
            {
                LoadOldPPData(dataKey, slotIndex, false);

                Debug.Log("Migrating InventoryItem '" + itemHash + "'...");

                DataController.SetString(dataKey + slotIndex.ToString() + "ItemHash", itemHash, true);
                DataController.SetInt(dataKey + slotIndex.ToString() + "Quantity", quantity, true);
                DataController.SetInt(dataKey + slotIndex.ToString() + "Slot", slot, true);
                DataController.SetInt(dataKey + slotIndex.ToString() + "Seed", seed, true);

                DeleteOldPPData(dataKey, slotIndex);
            }
        }

        /// <summary>
        /// Reads the PlayerPrefs layout, which uses the same prefix, index and field keys as
        /// DataController; returns true only for a found hash with positive quantity.
        /// </summary>
        public bool LoadOldPPData(string prefixKey, int slotIndex, bool autoGenerateSeed = true)
        {
            if (PlayerPrefs.HasKey(prefixKey + slotIndex.ToString() + "ItemHash"))
            {
                itemHash = PlayerPrefs.GetString(prefixKey + slotIndex.ToString() + "ItemHash", "");

                if (item != null)
                {
                    slot = PlayerPrefs.GetInt(prefixKey + slotIndex.ToString() + "Slot", slotIndex);
                    quantity = PlayerPrefs.GetInt(prefixKey + slotIndex.ToString() + "Quantity", 0);
                    seed = PlayerPrefs.GetInt(prefixKey + slotIndex.ToString() + "Seed", 0);
                    
                    //always generate a new seed if usable inventory item and seed is 0 (0 is never a valid seed)
                    //...and seed was not specified to be preserved
                    if(seed == 0 && autoGenerateSeed)
                    {
                        seed = GenerateSeed();
                        // The new seed goes back into PlayerPrefs, not DataController.
                        PlayerPrefs.SetInt(prefixKey + slotIndex.ToString() + "Seed", seed);
                    }


                    if (quantity > 0)
                        return true;
                }
                else
                {
                    Debug.LogWarning("ItemHash key found but item returned from Catalog is null!");
                }
            }

            return false;
        }
        
        /// <summary>
        /// A slotIndex of -1 selects the slot field; MigrateCheck passes the index it read from,
        /// while InventorySystem passes -1 so the slot loaded from PlayerPrefs decides which keys
        /// go.
        /// </summary>
        public void DeleteOldPPData(string prefixKey, int slotIndex = -1)
        {
            int deletingSlot = 0;

            if(slotIndex == -1)
            {
                deletingSlot = slot;
            }
            else
            {
                deletingSlot = slotIndex;
            }

            if (string.IsNullOrEmpty(itemHash))
            {
                Debug.Log("Deleting InventoryItem " + deletingSlot.ToString());
            }
            else
            {
                Debug.Log("Deleting InventoryItem " + deletingSlot.ToString() + "  ('" + itemHash + "')");
            }

            PlayerPrefs.DeleteKey(prefixKey + deletingSlot.ToString() + "ItemHash");

            PlayerPrefs.DeleteKey(prefixKey + deletingSlot.ToString() + "Quantity");

            PlayerPrefs.DeleteKey(prefixKey + deletingSlot.ToString() + "Slot");

            PlayerPrefs.DeleteKey(prefixKey + deletingSlot.ToString() + "Seed");
        }

        #endregion
        
        /// <summary>
        /// Returns a random seed between 1 and the integer max value.
        /// </summary>
        /// <returns></returns>
        public static int GenerateSeed()
        {
            // Unity's integer Range excludes its upper bound, so results run from 1 to
            // int.MaxValue - 1 and 0, the unset marker, cannot occur.
            return Random.Range(1, int.MaxValue);
        }
    }
    #endregion
}
