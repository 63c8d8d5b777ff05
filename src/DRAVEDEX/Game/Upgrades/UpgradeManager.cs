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

namespace DRAVEDEX.Game.Upgrades
{
    public class UpgradeManager : MonoBehaviour
    {
        public GuideIndicator guideMarketResearch;
        public void UpgradeActivate() { }
        public int getNumberOfAvailableUpgrades() { return default; }
    }
}
