// Stands in for UnityEngine.PlayerPrefs: typed key/value pairs kept in PlayerPrefs.json under
// Application.persistentDataPath, read on first use and written at the end of each frame in
// which something changed (and on quit and on EngineLoop.Reset).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };
        static Store store;
        static string storePath;
        static bool dirty;

        static PlayerPrefs()
        {
            System.AppDomain.CurrentDomain.ProcessExit += (sender, args) => Flush();
        }

        static Store Data
        {
            get
            {
                if (store != null) return store;
                storePath = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                store = File.Exists(storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath), options) ?? new Store() : new Store();
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Data.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Data.strings[key] = value ?? "";
        }

        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
            dirty = true;
        }

        internal static void Flush()
        {
            if (!dirty || store == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(storePath));
            string temp = storePath + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(store, options));
            File.Move(temp, storePath, true);
            dirty = false;
        }

        internal static void ClearCache()
        {
            store = null;
            dirty = false;
        }
    }
}
