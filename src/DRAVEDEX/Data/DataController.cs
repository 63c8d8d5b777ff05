/*
 * Keeps the game's saved ints, strings and bools in three separate dictionaries that are written
 * together as one JSON file. Load replaces the whole store from that file and then raises
 * OnLoaded. Save writes the whole store, but only after a Load has set IsLoaded. Every getter,
 * setter and remover builds its dictionary key through Key, so the DataPrefix rule is the same for
 * all of them.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace DRAVEDEX.Data
{
    /// <summary>
    /// Typed key/value store of the game's progress, kept in one file under RootPath. Keys are
    /// stored with DataPrefix in front, unless the caller passes isPrefixed for a key that already
    /// carries it.
    /// </summary>
    public static class DataController
    {
        private const string SaveFileName = "Game.data";

        public static string RootPath => Application.persistentDataPath;

        // The save profile's prefix; the game has one profile.
        public static string DataPrefix = "Profile1_";

        /// <summary>
        /// Set to false at the start of Load and true once the store is replaced, so Save refuses
        /// while no file has been read. Setters don't check it, so values set before Load are lost
        /// when Load swaps the store.
        /// </summary>
        public static bool IsLoaded;

        public delegate void OnLoadedEvent();
        public static event OnLoadedEvent OnLoaded;

        private class SaveData
        {
            /// <summary>
            /// The three dictionaries are independent, so one key can hold an int, a string and a
            /// bool at once.
            /// </summary>
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
            public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        }

        private static SaveData data = new SaveData();

        private static string Key(string key, bool isPrefixed)
        {
            // For example, Key("Coins", false) gives "Profile1_Coins", and Key("Profile1_Coins",
            // true) returns it unchanged.
            return isPrefixed ? key : DataPrefix + key;
        }

        /// <summary>
        /// Reads the save file (a missing file is a new game), then tells everyone waiting on
        /// OnLoaded.
        /// </summary>
        public static void Load()
        {
            Debug.Log("Loading Data...");
            IsLoaded = false;
            string fileName = Path.Combine(RootPath, SaveFileName);
            // The file's contents replace the store outright; nothing set earlier is merged in.
            data = File.Exists(fileName) ? JsonConvert.DeserializeObject<SaveData>(File.ReadAllText(fileName)) : new SaveData();
            IsLoaded = true;
            Debug.Log("Data Loaded.");
            // Raised after IsLoaded is true, so handlers can already Save.
            OnLoaded?.Invoke();
        }

        public static void Save()
        {
            // Saving before the load would overwrite the file with an empty store.
            if (!IsLoaded)
            {
                Debug.LogWarning("Unable to save data because data is not loaded!");
                return;
            }
            // The whole store is rewritten each time, never appended.
            File.WriteAllText(Path.Combine(RootPath, SaveFileName), JsonConvert.SerializeObject(data));
            Debug.Log("Data Saved.");
        }

        public static bool HasKey(string key)
        {
            // HasKey always adds the prefix, so a key that already carries it can't be checked
            // here.
            key = Key(key, false);
            return data.ints.ContainsKey(key) || data.strings.ContainsKey(key) || data.bools.ContainsKey(key);
        }

        public static bool GetBool(string key, bool isPrefixed = false)
        {
            // A missing key reads as false, the same as a stored false.
            return data.bools.TryGetValue(Key(key, isPrefixed), out bool value) && value;
        }

        public static void SetBool(string key, bool value, bool isPrefixed = false)
        {
            data.bools[Key(key, isPrefixed)] = value;
        }

        public static void RemoveBool(string key, bool isPrefixed = false)
        {
            data.bools.Remove(Key(key, isPrefixed));
        }

        public static int GetInt(string key, int defaultValue = 0, bool isPrefixed = false)
        {
            // A missing key gives defaultValue; GetInt("Lives", 3) returns 3 until SetInt("Lives",
            // ...) is called.
            return data.ints.TryGetValue(Key(key, isPrefixed), out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value, bool isPrefixed = false)
        {
            // The indexer adds the key or overwrites its old value.
            data.ints[Key(key, isPrefixed)] = value;
        }

        public static void RemoveInt(string key, bool isPrefixed = false)
        {
            data.ints.Remove(Key(key, isPrefixed));
        }

        public static string GetString(string key, string defaultValue = "", bool isPrefixed = false)
        {
            return data.strings.TryGetValue(Key(key, isPrefixed), out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value, bool isPrefixed = false)
        {
            data.strings[Key(key, isPrefixed)] = value;
        }

        public static void RemoveString(string key, bool isPrefixed = false)
        {
            // Removing a key that isn't there does nothing.
            data.strings.Remove(Key(key, isPrefixed));
        }
    }
}
