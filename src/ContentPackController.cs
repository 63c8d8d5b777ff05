using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.UI.PopupManagerSystem;
using DRAVEDEX.Game.Achievements;

public class ContentPackController : MonoBehaviour
{
    public static ContentPackController SharedInstance;
    public List<ContentPack> contentPacks;
    public ContentPack ActivePack;
    public ContentPackManager CurrentPackManager;
    public Sprite premiumPromoGraphic;
    public RuntimeAnimatorController decorationAnimatorController;
    public GameObject objPrefabDecorationLocationButton;
    public GameObject prefabDecorCycleFeatureNotify;
    public event OnPackEvent OnPackActivated;
    public event OnPackEvent OnPackDeactivated;
    public static ContentPack FindContentPack(DLC dlc) { return default; }
    public static bool IsUnlockedDLC(DLC dlc) { return default; }
    public void Activate(DLC dlc) { }
    public void DeactivateActive() { }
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
        public bool IsCalendarEventActive;
        public bool IsContentPackManagerLoading;
        public void OpenStorePopup() { }
    }
    public delegate void OnPackEvent();
}
