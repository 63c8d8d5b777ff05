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

public class BakeryController : MonoBehaviour
{
    public static BakeryController SharedInstance;
    public bool BakeryOpen { get; set; }
    public event OnServingCustomerStatusChangeEvent OnServingCustomerStatusChange;
    public BakerySlotManager bakerySlotManager;
    public int customersInQueue;
    public string lastCustomerServedName;
    public bool StopCameraSnappingOnBakedItems;
    public void PopupEditPricePremium() { }
    public void SetCashRegisterDisplay(string text) { }
    public void SetCashRegisterDisplay(InventoryItem item) { }
    public string[] getCustomerDialogueOptions() { return default; }
    public string[] getCustomerDialogueCancelOptions() { return default; }
    public delegate void OnServingCustomerStatusChangeEvent(bool isServing);
}
