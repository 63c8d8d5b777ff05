// Stands in for the Addressables package: every load completes at once with a blank asset named
// by its address (a Sprite for Sprite loads); the same address gives the same asset.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        static readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            string address = key?.ToString() ?? "";
            string cacheKey = typeof(TObject).FullName + "|" + address;
            if (!loaded.TryGetValue(cacheKey, out object asset))
            {
                // Any address makes an asset here; Addressables fails the load for an address it
                // does not know.
                asset = MakeAsset(typeof(TObject), address);
                loaded[cacheKey] = asset;
            }
            return new AsyncOperationHandle<TObject>((TObject)asset);
        }

        static object MakeAsset(Type type, string address)
        {
            if (type == typeof(GameObject))
            {
                var go = new GameObject(address);
                go.SetActive(false);
                return go;
            }
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
            Object asset = typeof(ScriptableObject).IsAssignableFrom(type)
                ? ScriptableObject.CreateInstance(type)
                : (Object)Activator.CreateInstance(type, true);
            asset.name = address;
            return asset;
        }

        /// <summary>
        /// Does nothing here; Addressables drops a reference and may unload the asset.
        /// </summary>
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }

        internal static void ClearCache() => loaded.Clear();
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<TObject>
    {
        readonly TObject result;

        internal AsyncOperationHandle(TObject result)
        {
            this.result = result;
        }

        public TObject WaitForCompletion() => result;
    }
}
