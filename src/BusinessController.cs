/*
 * Runs timed market research that, when it completes, marks one random unlocked recipe that is not
 * yet popular as popular in the first free slot. Each popular slot then expires after its own
 * countdown. Update ticks the research timer and every filled slot, and both completion and expiry
 * save and raise OnPopularItemChange. Slot contents and the research timer are saved under
 * per-index keys, restored in Start, and written out again on pause and on quit.
 */
using System.Collections.Generic;
using UnityEngine;
using DRAVEDEX.Audio;
using DRAVEDEX.Data;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.UI.PopupManagerSystem;
using DRAVEDEX.Utility;

/// <summary>
/// Popular items: market research finds a random unlocked recipe that stays popular for a while,
/// one per free slot. Slots after the first each need their own market research upgrade.
/// </summary>
public class BusinessController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; loading waits until Start.
    /// </summary>
    public static BusinessController SharedInstance;

    [Header("Settings")]
    public float researchTime = 60f;    // Seconds a research run takes
    public float popularTime = 900f;    // Seconds a found item stays popular

    [Header("Slots")]
    public PopularItem[] popularItems;

    [System.NonSerialized]
    public PopularItem newlyDiscoveredPopularItem;
    [HideInInspector]
    public float ResearchTimer;

    public delegate void OnPopularItemChangeEvent();
    public event OnPopularItemChangeEvent OnPopularItemChange;

    [System.Serializable]
    public class PopularItem
    {
        public string catalogHash = "";
        public Upgrade requiredUpgrade;
        public float timeRemaining;
        public Sprite icon;
    }

    /// <summary>
    /// Locked slots are not counted: with three slots, one locked and one filled, this returns 1.
    /// </summary>
    public int NumberOfAvailablePopularItemSpaces
    {
        get {
            int count = 0;
            foreach (PopularItem item in popularItems) {
                if (IsFree(item)) {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Progress of the running research, 0 to 1.
    /// </summary>
    public float ResearchPercent
    {
        // For example, 45 seconds left of 60 gives 0.25; with no research running the timer is 0
        // and this reads 1.
        get { return 1f - ResearchTimer / researchTime; }
    }

    void Awake()
    {
        SharedInstance = this;
    }

    void Start()
    {
        LoadData();
    }

    void Update()
    {
        if (ResearchTimer > 0f) {
            ResearchTimer -= Time.deltaTime;
            // Clamped to 0 so FinishResearch runs once and ResearchPercent does not exceed 1.
            if (ResearchTimer <= 0f) {
                ResearchTimer = 0f;
                FinishResearch();
            }
        }

        foreach (PopularItem item in popularItems) {
            // Each filled slot counts down on its own; on expiry it is cleared, saved and
            // announced in the same frame.
            if (item.catalogHash != "") {
                item.timeRemaining -= Time.deltaTime;
                if (item.timeRemaining <= 0f) {
                    Debug.Log("Popular item '" + item.catalogHash + "' is no longer popular");
                    ClearItem(item);
                    SaveData();
                    PopularItemChanged();
                }
            }
        }
    }

    public void ResearchPopularItems()
    {
        // Only one research runs at a time, and none starts without a free slot to receive the
        // result.
        if (ResearchTimer > 0f || NumberOfAvailablePopularItemSpaces <= 0) {
            Debug.Log("Cannot research popular items now");
            return;
        }
        ResearchTimer = researchTime;
        SoundManager.SharedInstance.PlaySound(SoundKeys.button);
        // Saved right away so the running timer survives a restart.
        SaveData();
    }

    void FinishResearch()
    {
        // candidates: unlocked recipes that are not already popular
        List<BakedItem> candidates = new List<BakedItem>();
        foreach (BakedItem bakedItem in Catalog.GetAll<BakedItem>()) {
            if (bakedItem.IsRecipeUnlocked && !IsPopular(bakedItem.hashName)) {
                candidates.Add(bakedItem);
            }
        }

        // Takes the first free slot in array order, checked at completion, so a slot freed or
        // unlocked during the research can receive the result.
        PopularItem slot = System.Array.Find(popularItems, IsFree);
        // Even a failed run saves the zeroed timer and notifies listeners, so the UI sees that
        // research has ended.
        if (slot == null || candidates.Count <= 0) {
            Debug.LogWarning("Research found no popular item!");
            SaveData();
            PopularItemChanged();
            return;
        }

        BakedItem found = candidates[Random.Range(0, candidates.Count)];
        slot.catalogHash = found.hashName;
        slot.icon = found.icon;
        slot.timeRemaining = popularTime;
        newlyDiscoveredPopularItem = slot;
        Debug.Log("Research complete: '" + found.itemName + "' is popular");

        SoundManager.SharedInstance.PlaySound(SoundKeys.discover);
        SaveData();
        PopularItemChanged();
    }

    /// <summary>
    /// Empty, and its upgrade (if any) is unlocked.
    /// </summary>
    static bool IsFree(PopularItem item)
    {
        // Used directly as the Array.Find predicate in FinishResearch.
        return item.catalogHash == "" && (item.requiredUpgrade == null || item.requiredUpgrade.isUnlocked);
    }

    bool IsPopular(string hashName)
    {
        foreach (PopularItem item in popularItems) {
            // Checks every slot, locked or not.
            if (item.catalogHash == hashName) {
                return true;
            }
        }
        return false;
    }

    public void DisplayPopularItemInfo(PopularItem item)
    {
        BakedItem bakedItem = Catalog.Get<BakedItem>(item.catalogHash);
        InventoryItem invItem = new InventoryItem();
        // Only the hash is set, because isAvailableOnShelf compares hashes alone.
        invItem.itemHash = item.catalogHash;
        bool onShelf = BakeryController.SharedInstance.bakerySlotManager.isAvailableOnShelf(invItem);

        // Remaining seconds are rounded before formatting, so 125.4 becomes 125; the first button
        // is blank and has no action.
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleImage,
            new List<PopupButton>() { new PopupButton(ButtonThemes.None, "", null), new PopupButton(ButtonThemes.Normal, "OKAY", null) },
            new List<string>() { "Popular Item",
                "<b>" + bakedItem.itemName + "</b>\nPopular for " + TimeSystem.secondsToTimeString(Mathf.RoundToInt(item.timeRemaining), 2, TimeSystem.TimeStringType.OneLetter) +
                "\n<size=75%>" + (onShelf ? "On your shelves now!" : "Not on your shelves! Bake some to sell.") },
            new List<Sprite>() { item.icon });
    }

    void ClearItem(PopularItem item)
    {
        item.catalogHash = "";
        item.icon = null;
        item.timeRemaining = 0f;
    }

    public void PopularItemChanged()
    {
        if (OnPopularItemChange != null) {
            OnPopularItemChange();
        }
    }

    //-- DATA ----------

    void LoadData()
    {
        // The research timer is stored as whole seconds; a non-zero value resumes counting in
        // Update.
        ResearchTimer = DataController.GetInt("PopularItemResearch");
        for (int i = 0; i < popularItems.Length; i++) {
            PopularItem item = popularItems[i];
            ClearItem(item);
            // A slot is restored only when the saved hash resolves to a catalog item and time is
            // left; otherwise it stays cleared.
            BakedItem bakedItem = Catalog.Get<BakedItem>(DataController.GetString("PopularItem" + i));
            int time = DataController.GetInt("PopularItemTime" + i);
            if (bakedItem != null && time > 0) {
                item.catalogHash = bakedItem.hashName;
                item.icon = bakedItem.icon;
                item.timeRemaining = time;
            }
        }
        PopularItemChanged();
    }

    void SaveData()
    {
        // Rounded up, so 0.3 seconds left saves as 1 and a running research or popular item is not
        // stored as finished.
        DataController.SetInt("PopularItemResearch", Mathf.CeilToInt(ResearchTimer));
        for (int i = 0; i < popularItems.Length; i++) {
            DataController.SetString("PopularItem" + i, popularItems[i].catalogHash);
            DataController.SetInt("PopularItemTime" + i, Mathf.CeilToInt(popularItems[i].timeRemaining));
        }
        DataController.Save();
    }

    void OnApplicationPause(bool paused)
    {
        // Saves only when pausing, not on resume.
        if (paused) {
            SaveData();
        }
    }

    void OnApplicationQuit()
    {
        SaveData();
    }
}
