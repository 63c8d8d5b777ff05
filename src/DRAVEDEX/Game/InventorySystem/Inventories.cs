/*
 * Persists a set of named inventories, each a list of InventoryItem, to one file under
 * DataController.RootPath. The Inventories component loads the data in Awake and drives saving
 * from Update, while InventoryData owns the dictionary and the file format. Saving turns the
 * dictionary into JSON, passes it through SecurityManager.XOR_EncryptDecrypt with a fixed key,
 * wraps the result in a small binary record stream and writes it as Base64; loading runs those
 * steps in reverse. Anything that sets inventoryChanged is written on the next frame, and
 * GetInventory and SaveData refuse to work until isLoaded is true.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using DRAVEDEX.Data;
using Newtonsoft.Json;
using DRAVEDEX.SecurityTools;

namespace DRAVEDEX.Game.InventorySystem
{
    /// <summary>
    /// Abstract so a subclass supplies loading, valuation, deletion and full-inventory handling,
    /// while this base only loads inventoryData and schedules its saves.
    /// </summary>
    public abstract class Inventories : MonoBehaviour
    {
        // CONTROLLER
        #region Control
        private static Inventories _instance;

        public static Inventories Controller
        {
            get
            {
                if (_instance == null)
                {
                    // Searches the scene only while the cache is empty; Unity's null comparison
                    // also treats a destroyed component as null, so a replacement is found after
                    // destruction. When no active instance exists this returns null and the search
                    // repeats on the next access.
                    _instance = FindObjectOfType(typeof(Inventories)) as Inventories;
                }
                return _instance;
            }
        }
        #endregion
        // DATA
        #region Data

        public InventoryData inventoryData = new InventoryData();
        /// <summary>
        /// Set by callers to ask for a save; Update acts on it only once _savingDelayTimer has run
        /// out, so repeated requests within repeatSavingDelay seconds collapse into one write.
        /// </summary>
        public bool saveRequested = false;
        public float repeatSavingDelay = 2f;
        /// <summary>
        /// Seconds left before a requested save may run; counts down in Update.
        /// </summary>
        private float _savingDelayTimer = 0;

        public abstract string CustomDataPrefixTag(string suffix = "");

        public abstract void LoadInventories();

        public abstract float GetInventoriesValue();

        public abstract void DeleteInventories();

        public abstract void InventoryFullAlert(InventoryItem ii);

        private void Awake()
        {
            if (!inventoryData.isLoaded)
            {
                inventoryData.LoadData();
            }
        }

        private void Update()
        {
            if (_savingDelayTimer > 0f)
            {
                _savingDelayTimer -= Time.deltaTime;
            }

            // inventoryChanged bypasses the delay, while saveRequested waits. Example with
            // repeatSavingDelay 2: a save at t=0 sets the timer to 2, and a request at t=0.5 stays
            // pending until the timer reaches zero around t=2, but an AddInventory at t=0.5 saves
            // on the next frame and restarts the 2-second wait. Both flags are cleared first, so
            // one write covers both.
            if ((saveRequested && _savingDelayTimer <= 0f) || inventoryData.inventoryChanged)
            {
                saveRequested = false;
                inventoryData.inventoryChanged = false;
                _savingDelayTimer = repeatSavingDelay;
                inventoryData.SaveData();
            }
        }

        public void ResetSaveDelay()
        {
            // Lets a pending saveRequested fire on the very next Update instead of waiting out the
            // delay.
            _savingDelayTimer = 0f;
        }

        #endregion       

    }

    public class InventoryData
    {
        public const string MainSaveFileName = "Inventory.data";
        private const string XOR_KEY = "(Inventory)";

        // Record types of the binary stream layout used by the save file.
        private const byte RecordStreamHeader = 0;
        private const byte RecordObjectString = 6;
        private const byte RecordMessageEnd = 11;

        public bool isLoaded;
        public bool inventoryChanged;

        private Dictionary<string, List<InventoryItem>> inventories = new Dictionary<string, List<InventoryItem>>();

        public void LoadData()
        {
            Debug.Log("Loading InventoryData...");

            string fileName = Path.Combine(DataController.RootPath, MainSaveFileName);

            if (File.Exists(fileName))
            {
                string str = File.ReadAllText(fileName);
                // Reverses SaveData: Base64 and record unwrapping first, then the XOR pass with
                // the same key, then JSON. A malformed file throws here, which leaves isLoaded
                // false, so SaveData then refuses to overwrite it.
                string json = SecurityManager.XOR_EncryptDecrypt((string)StringToObject(str), XOR_KEY);
                DeserializeData(json);
            }
            
            // Also reached when there is no file, leaving the dictionary empty so a first run
            // starts with no inventories.
            isLoaded = true;
            Debug.Log("InventoryData Loaded.");
        }

        public void SaveData()
        {
            if (!isLoaded)
            {
                Debug.LogWarning("Unable to save inventory data because inventory is not loaded!");
                return;
            }

            Debug.Log("Saving InventoryData...");
            string fileName = Path.Combine(DataController.RootPath, MainSaveFileName);
            string jsonString = SerializeData();
            // A StreamWriter given only a path replaces any existing file contents.
            StreamWriter sw = new StreamWriter(fileName);
            string encrypted = SecurityManager.XOR_EncryptDecrypt(jsonString, XOR_KEY);
            string str = ObjectToString(encrypted);
            // WriteLine adds a line break after the Base64 text; Convert.FromBase64String skips
            // whitespace, so LoadData still reads it.
            sw.WriteLine(str);
            sw.Close();
            Debug.Log("InventoryData Saved.");
        }

        public string ObjectToString(object obj)
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms, Encoding.UTF8))
                {
                    // Fixed layout: header byte, four Int32 values, the string record byte, one
                    // Int32, the text as a BinaryWriter length-prefixed UTF-8 string, then the end
                    // byte. StringToObject depends on this exact order.
                    writer.Write(RecordStreamHeader);
                    writer.Write(1);
                    writer.Write(-1);
                    writer.Write(1);
                    writer.Write(0);
                    writer.Write(RecordObjectString);
                    writer.Write(1);
                    writer.Write(obj == null ? string.Empty : obj.ToString());
                    writer.Write(RecordMessageEnd);
                }
                return System.Convert.ToBase64String(ms.ToArray());
            }
        }

        public object StringToObject(string base64String)
        {
            byte[] bytes = System.Convert.FromBase64String(base64String);
            using (var memStream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(memStream, Encoding.UTF8))
            {
                // Only the two record bytes are checked; the Int32 values are read and discarded,
                // and the trailing end byte is never read.
                if (reader.ReadByte() != RecordStreamHeader)
                {
                    throw new InvalidDataException("Unexpected save data header.");
                }
                reader.ReadInt32();
                reader.ReadInt32();
                reader.ReadInt32();
                reader.ReadInt32();
                if (reader.ReadByte() != RecordObjectString)
                {
                    throw new InvalidDataException("Unexpected save data content.");
                }
                reader.ReadInt32();
                return reader.ReadString();
            }
        }

        private string SerializeData()
        {
            return JsonConvert.SerializeObject(inventories);
        }

        private void DeserializeData(string jsondata)
        {
            inventories = JsonConvert.DeserializeObject<Dictionary<string, List<InventoryItem>>>(jsondata);
        }

        public List<InventoryItem> GetInventory(string key, bool createIfNone=true)
        {
            if(!isLoaded)
            {
                Debug.LogWarning("Inventories not loaded.");
                return null;
            }
            List<InventoryItem> item;
            // A key stored with a null list is treated the same as a missing key.
            if(!inventories.TryGetValue(key, out item) || item == null)
            {
                item = new List<InventoryItem>();

                // Creating the list marks the data changed, so it is saved on the next frame; with
                // createIfNone false the empty list is returned but not stored, and items added to
                // it are never saved.
                if(createIfNone)
                {
                    AddInventory(key, item);
                }
                else
                {
                    Debug.LogWarning("No inventory found for key '" + key + "'");
                }

                
            }
            return item;
        }

        public void AddInventory(string key, List<InventoryItem> inventory)
        {
            Debug.Log("Adding Inventory: " + key);
            // Assigned by key, so a key stored with a null list is replaced instead of throwing.
            inventories[key] = inventory;
            inventoryChanged = true;
        }

        public void DeleteInventory(string key)
        {
            Debug.Log("Deleting Inventory: " + key);
            // Removing an absent key does nothing, yet still marks the data changed and causes a
            // save.
            inventories.Remove(key);
            inventoryChanged = true;
        }

        public void DeleteProfileData(string profilePrefix)
        {
            // Only warns; the deletion still runs, and the SaveData call at the end then skips
            // writing.
            if (!isLoaded)
            {
                Debug.LogWarning("Inventories not loaded.");
            }

            // Keys are gathered first because removing entries while enumerating the dictionary
            // throws. Example: prefix "P1_" removes "P1_bag" and "P1_chest" but keeps "P2_bag".
            List<string> removeKeys = new List<string>();

            foreach (var entry in inventories)
            {
                if (entry.Key.StartsWith(profilePrefix))
                {
                    removeKeys.Add(entry.Key);
                }
            }

            foreach (var key in removeKeys)
            {
                Debug.Log("Deleting data: " + key);
                inventories.Remove(key);
            }

            inventoryChanged = true;
            // Writes immediately instead of waiting for Update; SaveData does not clear
            // inventoryChanged, so Update saves once more on the next frame.
            SaveData();
        }

        public void PrintInventoryData()
        {
            if (!isLoaded)
            {
                Debug.LogWarning("Inventories not loaded.");
            }

            foreach(KeyValuePair<string, List<InventoryItem>> entry in inventories)
            {
                foreach(var item in entry.Value)
                {
                    Debug.Log(string.Format("{0}: {1} x{2}", entry.Key, item.itemHash, item.quantity));
                }
            }
        }
    }
}
