/*
 * Loads the pack list from a JSON file at startup, keeps each pack's raw entry, and manages a
 * single active pack whose ContentPackManager lives on a child object. Ownership is checked
 * through IAP_Validator by store app ID, with Premium using its own ID. Start restores the saved
 * active pack through Activate, which checks ownership again. DeactivateActive removes the saved
 * choice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRAVEDEX.Data;
using DRAVEDEX.Monetization;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Knows the content packs and which one is active. Only an owned pack can be activated; the active
/// pack gets a ContentPackManager built from its entry in the pack data file.
/// </summary>
public class ContentPackController : MonoBehaviour
{
    private const string PackDataFile = "packs.json";
    private const string KEY_ACTIVE_PACK = "ActivePack";

    public static ContentPackController SharedInstance;

    [Header("Packs")]
    public uint premiumSteamAppID;
    public List<ContentPack> contentPacks;
    public ContentPack ActivePack;
    public ContentPackManager CurrentPackManager;

    [Header("Graphics")]
    public Sprite premiumPromoGraphic;
    public RuntimeAnimatorController decorationAnimatorController;
    public GameObject objPrefabDecorationLocationButton;
    public GameObject prefabDecorCycleFeatureNotify;

    public delegate void OnPackEvent();
    public event OnPackEvent OnPackActivated;
    public event OnPackEvent OnPackDeactivated;

    /// <summary>
    /// Holds the raw JSON entry for each product, which is handed to ContentPackManager.Load; a
    /// later entry with the same product replaces an earlier one here.
    /// </summary>
    private Dictionary<DLC, JObject> packData = new Dictionary<DLC, JObject>();

    public enum DLC
    {
        None,
        Premium,
        Christmas,
        Halloween,
        Spring,
    }

    public class ContentPack
    {
        public DLC product;
        public string packName;
        public Sprite promoGraphic;
        public uint steamAppID;
        // The pack's season as "MM-dd", both days included.
        public string seasonStart;
        public string seasonEnd;
        public bool IsContentPackManagerLoading;

        public bool IsCalendarEventActive
        {
            get
            {
                string today = DateTime.Today.ToString("MM-dd");
                // An ordinal comparison of zero-padded MM-dd strings orders dates by month, then
                // day; for example, 10-31 lies within 10-15 to 11-01.
                return string.CompareOrdinal(today, seasonStart) >= 0 && string.CompareOrdinal(today, seasonEnd) <= 0;
            }
        }

        public void OpenStorePopup()
        {
            GameController.SharedInstance.OpenPackDLC(product);
        }
    }

    private void Awake()
    {
        SharedInstance = this;

        // The file sits in a Data folder under the application base directory; any read or parse
        // exception propagates out of Awake.
        JObject file = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", PackDataFile)));
        premiumSteamAppID = (uint)file["premiumSteamAppID"];
        contentPacks = new List<ContentPack>();
        foreach (JObject entry in file["contentPacks"])
        {
            // Deserialized with the pack serializer, which maps sprite names, vectors and upgrade
            // hashes.
            ContentPack contentPack = entry.ToObject<ContentPack>(ContentPackManager.DataSerializer);
            contentPacks.Add(contentPack);
            packData[contentPack.product] = entry;
        }
    }

    private void Start()
    {
        // Restore the pack that was active last time (it must still be owned).
        string saved = DataController.GetString(KEY_ACTIVE_PACK, DLC.None.ToString());
        DLC dlc;
        // Saved text that does not parse as a DLC name is ignored as well.
        if (Enum.TryParse(saved, out dlc) && dlc != DLC.None)
        {
            Activate(dlc);
        }
    }

    public static ContentPack FindContentPack(DLC dlc)
    {
        // Returns the first match in list order, or null if there is none; it reads through
        // SharedInstance, so Awake must already have run.
        foreach (ContentPack contentPack in SharedInstance.contentPacks)
        {
            if (contentPack.product == dlc)
            {
                return contentPack;
            }
        }
        return null;
    }

    public static bool IsUnlockedDLC(DLC dlc)
    {
        // Premium is checked by its own app ID and needs no entry in contentPacks.
        if (dlc == DLC.Premium)
        {
            return IAP_Validator.IsOwned(SharedInstance.premiumSteamAppID);
        }

        ContentPack contentPack = FindContentPack(dlc);
        return contentPack != null && IAP_Validator.IsOwned(contentPack.steamAppID);
    }

    public void Activate(DLC dlc)
    {
        ContentPack contentPack = FindContentPack(dlc);
        if (contentPack == null || !IsUnlockedDLC(dlc))
        {
            Debug.LogWarning("Unable to activate " + dlc + ": not an owned content pack!");
            return;
        }

        // Only one manager exists at a time: the previous pack's object is destroyed, which Unity
        // carries out at the end of the frame.
        if (CurrentPackManager != null)
        {
            Destroy(CurrentPackManager.gameObject);
        }

        // The flag is true only for the duration of the synchronous Load call.
        contentPack.IsContentPackManagerLoading = true;
        GameObject obj = new GameObject(contentPack.packName + "PackManager");
        obj.transform.SetParent(transform);
        CurrentPackManager = obj.AddComponent<ContentPackManager>();
        CurrentPackManager.Load(contentPack, packData[dlc]);
        contentPack.IsContentPackManagerLoading = false;

        ActivePack = contentPack;
        // The product name is saved so Start can restore it.
        DataController.SetString(KEY_ACTIVE_PACK, dlc.ToString());
        DataController.Save();
        Debug.Log("Content pack activated: " + contentPack.packName);

        if (OnPackActivated != null)
        {
            OnPackActivated();
        }
    }

    public void DeactivateActive()
    {
        if (CurrentPackManager != null)
        {
            Destroy(CurrentPackManager.gameObject);
        }
        CurrentPackManager = null;
        ActivePack = null;
        // With the key removed, the next Start falls back to None and activates nothing.
        DataController.RemoveString(KEY_ACTIVE_PACK);
        DataController.Save();
        Debug.Log("Content pack deactivated.");

        if (OnPackDeactivated != null)
        {
            OnPackDeactivated();
        }
    }
}
