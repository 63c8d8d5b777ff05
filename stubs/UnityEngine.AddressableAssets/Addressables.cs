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
                asset = MakeAsset(typeof(TObject), address);
                loaded[cacheKey] = asset;
            }
            return new AsyncOperationHandle<TObject>((TObject)asset, asset != null);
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

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }
        public static void Release<TObject>(TObject obj) { }

        internal static void ClearCache() => loaded.Clear();
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct AsyncOperationHandle<TObject>
    {
        readonly TObject result;
        readonly bool valid;
        readonly bool succeeded;

        internal AsyncOperationHandle(TObject result, bool succeeded)
        {
            this.result = result;
            this.succeeded = succeeded;
            valid = true;
        }

        public TObject Result => result;
        public bool IsDone => valid;
        public bool IsValid() => valid;
        public float PercentComplete => valid ? 1f : 0f;
        public AsyncOperationStatus Status => !valid ? AsyncOperationStatus.None
            : succeeded ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;

        public TObject WaitForCompletion() => result;

        /// <summary>Already complete, so a handler is called as soon as it is added.</summary>
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { value?.Invoke(this); }
            remove { }
        }
    }
}
