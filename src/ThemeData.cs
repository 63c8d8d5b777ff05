/*
 * Describes a theme asset with a category, an unlocked flag kept through DataController, and
 * sprites it can hand out. RequestSprite serves a sprite from loadedSprites if that list has
 * entries. Otherwise it loads one through Addressables, by a name from spriteRefs, and caches the
 * link in loadedSpriteAssets so repeat requests reuse it. ReleaseSprites releases every cached
 * handle and empties the cache, after which requests load again.
 */
using System;
using System.Collections.Generic;

using DRAVEDEX.AssetManagement;
using DRAVEDEX.Data;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

[CreateAssetMenu(fileName = "ThemeData_", menuName = "New ThemeData")]
public class ThemeData : CatalogObject
{
    public const string THEMES_ATLAS_ADDRESS = "Themes";

	public ThemeController.ThemeCategory category;

    public bool alwaysUnlocked;
    public Sprite icon;
    public List<Sprite> loadedSprites;
    public List<string> spriteRefs; 

    public bool requiresPremium = true;

    /// <summary>
    /// Theme flags use the key category_hashName_unlocked, so category Background and hashName Sky
    /// give Background_Sky_unlocked. A theme marked alwaysUnlocked skips storage entirely.
    /// </summary>
    public bool IsUnlocked => alwaysUnlocked ? true : DataController.GetBool(category.ToString() + "_" + hashName + "_unlocked", true);

    public void UnlockTheme()
    {
        DataController.SetBool(category.ToString() + "_" + hashName + "_unlocked", true, true);
        Debug.Log("Theme " + hashName + " has been unlocked.");
    }

    /// <summary>
    /// Locking removes the stored key rather than setting it false, and themes marked
    /// alwaysUnlocked are left alone.
    /// </summary>
    public void LockTheme()
    {
        if (alwaysUnlocked)
            return;

        if (IsUnlocked)
        {
            DataController.RemoveBool(category.ToString() + "_" + hashName + "_unlocked", true);
            Debug.Log("Theme " + hashName + " has been locked.");
        }
        else { Debug.LogWarning("Theme " + hashName + " was already locked."); }

    }

    public void RequestSprite(int spriteIndex = 0, Action<Sprite> callback = null)
    {
        if (loadedSprites.Count > 0)
        {
            // An index past the end is clamped to the last sprite, so index 5 with three sprites
            // returns loadedSprites[2].
            if (spriteIndex > loadedSprites.Count - 1)
            {
                Debug.LogWarning("SpriteIndex:" + spriteIndex + " is greater than '" + hashName + "' sprites.Count-1. Adjusting to " + (loadedSprites.Count - 1));
                spriteIndex = loadedSprites.Count - 1;
            }
            callback?.Invoke(loadedSprites[spriteIndex]);
            return;
        }

        if (spriteRefs.Count <= 0)
        {
            Debug.LogWarning("Sprite ref count is 0");
        }

        if (spriteIndex > spriteRefs.Count - 1)
        {
            Debug.LogWarning("SpriteIndex:" + spriteIndex + " is greater than '" + hashName + "' sprites.Count-1. Adjusting to " + (spriteRefs.Count - 1));
            spriteIndex = spriteRefs.Count - 1;
        }
        string spriteName = spriteRefs[spriteIndex];

        // A cached link that hasn't finished loading queues the callback, which Load invokes when
        // it finishes. A finished link answers at once with its stored sprite.
        if (loadedSpriteAssets.ContainsKey(spriteName))
        {
            //in process OR is ready to go, lets check.
            if (loadedSpriteAssets.TryGetValue(spriteName, out SpriteAssetLink sa))
            {
                if (!sa.isLoaded)
                {
                    //this sprite pair is loading in, so just add the callback 
                    sa.callbacks.Add(callback);
                }
                else
                {
                    //or is already loaded - so invoke right away.
                    callback?.Invoke(sa.sprite);
                }
            }
            else
            {
                Debug.LogError("Unable to recover sprite '" + spriteName + "' from loaded sprite assets!");
                return;
            }

            return;
        }

        //this is a NEW sprite request
        SpriteAssetLink sal = new SpriteAssetLink(spriteName, callback);

        //track requests
        if (!loadedSpriteAssets.ContainsKey(spriteName))
        {
            // The link is cached before Load runs, so the entry exists while the load is under
            // way.
            loadedSpriteAssets.Add(spriteName, sal);
            Debug.Log("Requested Sprite: <b>'" + spriteName + "'</b>");
        }

        sal.Load();
    }

    Dictionary<string, SpriteAssetLink> loadedSpriteAssets = new Dictionary<string, SpriteAssetLink>();

    public void ReleaseSprites()
    {
        foreach (KeyValuePair<string, SpriteAssetLink> sa in loadedSpriteAssets)
            sa.Value.Release();

        loadedSpriteAssets.Clear();
    }

    /// <summary>
    /// Ties one sprite name to its Addressables handle, the loaded sprite and the callbacks waiting
    /// for it.
    /// </summary>
    public class SpriteAssetLink
    {
        public SpriteAssetLink(string spriteName, Action<Sprite> callback = null)
        {
            this.spriteName = spriteName;
            callbacks.Add(callback);
        }

        public string spriteName;
        public AsyncOperationHandle<Sprite> asyncHandle;
        public Sprite sprite;
        public bool isLoaded;
        public List<Action<Sprite>> callbacks = new List<Action<Sprite>>();

        public void Load()
        {
            if (string.IsNullOrEmpty(spriteName))
            {
                Debug.LogWarning("Sprite name is empty.");
                return;
            }

            // If GraphicQuality gives High and the name is Sky, the address is Themes_High[Sky].
            string addressName = THEMES_ATLAS_ADDRESS + "_" + VariantController.GraphicQuality + '[' + spriteName + ']';
            asyncHandle = Addressables.LoadAssetAsync<Sprite>(addressName);
            // WaitForCompletion blocks until the load finishes, so the callbacks run within this
            // same call to Load.
            sprite = asyncHandle.WaitForCompletion();
            if (sprite == null)
            {
                Debug.LogWarning("Loaded sprite: <b>'" + addressName + "'</b> but it returned null!");
            }
            else
            {
                Debug.Log("Successfully loaded sprite: <b>'" + addressName + "'</b>");
            }

            foreach (Action<Sprite> callback in callbacks)
            {
                callback?.Invoke(sprite);
            }
            // Callbacks are cleared after running so none fires twice, and isLoaded is set only
            // afterwards. Later requests then get the sprite directly.
            callbacks.Clear();

            isLoaded = true;
        }

        public void Release()
        {
            Debug.Log("Unloading asset: " + spriteName);
            // Hands the load handle back to Addressables, balancing the earlier LoadAssetAsync.
            Addressables.Release(asyncHandle);
        }
    }
}
