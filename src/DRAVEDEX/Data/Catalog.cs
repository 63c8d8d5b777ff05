using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using DRAVEDEX.Game;
using UnityEngine;

namespace DRAVEDEX.Data
{
    /// <summary>
    /// Every catalog asset of the game, loaded once from Data/catalog.json: one list of entries per
    /// asset type, each entry holding the asset's serialized fields. References to other assets are
    /// written as their hashName, prices as a number and sprites as a name.
    /// </summary>
    public static class Catalog
    {
        private const string CatalogFile = "catalog.json";

        private static List<CatalogObject> assets;
        private static Dictionary<string, CatalogObject> assetsByHash;

        public static T Get<T>(string hashName) where T : CatalogObject
        {
            if (assets == null)
                Load();
            if (hashName == null || !assetsByHash.TryGetValue(hashName, out CatalogObject asset))
                return null;
            return asset as T;
        }

        public static T Get<T>(CatalogKey key) where T : CatalogObject
        {
            return Get<T>(key.ToString());
        }

        /// <summary>
        /// Only assets of exactly type T, in catalog order; subclasses have their own lists.
        /// </summary>
        public static List<T> GetAll<T>() where T : CatalogObject
        {
            if (assets == null)
                Load();
            return assets.Where(asset => asset.GetType() == typeof(T)).Cast<T>().ToList();
        }

        private static void Load()
        {
            Debug.Log("Loading Catalog...");
            JObject file = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", CatalogFile)));
            assets = new List<CatalogObject>();
            assetsByHash = new Dictionary<string, CatalogObject>();

            // Every asset is made first, so that entries can point at assets written after them.
            List<(CatalogObject, JObject)> entries = new List<(CatalogObject, JObject)>();
            foreach (JProperty group in file.Properties())
            {
                Type type = typeof(CatalogObject).Assembly.GetType(group.Name);
                foreach (JObject entry in group.Value)
                {
                    CatalogObject asset = (CatalogObject)ScriptableObject.CreateInstance(type);
                    asset.hashName = (string)entry["hashName"];
                    asset.name = asset.hashName;
                    assets.Add(asset);
                    assetsByHash.Add(asset.hashName, asset);
                    entries.Add((asset, entry));
                }
            }

            JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new SerializedFieldsResolver(),
                Converters = { new AssetConverter() }
            });
            foreach ((CatalogObject asset, JObject entry) in entries)
            {
                serializer.Populate(entry.CreateReader(), asset);
                FillEmptyFields(asset);
            }
            Debug.Log("Catalog Loaded. (" + assets.Count + " assets)");
        }

        /// <summary>
        /// The art is not shipped: a sprite left out gets a blank placeholder named after the asset.
        /// </summary>
        private static void FillEmptyFields(CatalogObject asset)
        {
            foreach (FieldInfo field in SerializedFields(asset.GetType()))
            {
                if (field.FieldType == typeof(Sprite) && field.GetValue(asset) == null)
                    field.SetValue(asset, new Sprite { name = asset.hashName });
            }
        }

        /// <summary>
        /// The fields Unity serializes: public or [SerializeField], not [NonSerialized], declared
        /// by the game's classes.
        /// </summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(ScriptableObject).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        yield return field;
                }
            }
        }

        private class SerializedFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        /// <summary>
        /// Reads an asset reference by hashName, a sprite by name and money from a number.
        /// </summary>
        private class AssetConverter : JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanConvert(Type objectType)
            {
                return typeof(CatalogObject).IsAssignableFrom(objectType) || objectType == typeof(Sprite) || objectType == typeof(Money);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (objectType == typeof(Money))
                    return new Money(Convert.ToSingle(reader.Value));
                if (objectType == typeof(Sprite))
                    return new Sprite { name = (string)reader.Value };
                return assetsByHash[(string)reader.Value];
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
