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

public class BakerySlotManager : MonoBehaviour
{
    public Slot lastSlotPressed;
    public bool AreSlotsLoaded;
    public void ClearPlaceSlotAvailableButtons() { }
    public IEnumerator delayRefresh(float delay) { yield break; }
    public bool isAvailableOnShelf(InventoryItem item) { return default; }
    public void NewOrder(InventoryItem item, bool flag) { }
    public void ClearOrder() { }
}
