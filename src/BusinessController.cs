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

public class BusinessController : MonoBehaviour
{
    public static BusinessController SharedInstance;
    public PopularItem[] popularItems;
    public PopularItem newlyDiscoveredPopularItem;
    public int NumberOfAvailablePopularItemSpaces;
    public float ResearchTimer;
    public float ResearchPercent;
    public event OnPopularItemChangeEvent OnPopularItemChange;
    public void DisplayPopularItemInfo(PopularItem item) { }
    public void ResearchPopularItems() { }
    public class PopularItem
    {
        public string catalogHash;
        public Upgrade requiredUpgrade;
        public float timeRemaining;
        public Sprite icon;
    }
    public delegate void OnPopularItemChangeEvent();
}
