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

namespace DRAVEDEX.UI.ReleaseNotesSystem
{
    public abstract class ReleaseNotesPopup : MonoBehaviour
    {
        public ReleaseHistory releaseHistory;
        public int selectedIndex;
        public abstract void Display();
        public void RezFeatureList(Transform content, GameObject featurePrefab, List<string> featureList) { }
    }
}
