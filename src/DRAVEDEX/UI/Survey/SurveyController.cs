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

namespace DRAVEDEX.UI.Survey
{
    public class SurveyController : MonoBehaviour
    {
        public static SurveyController SharedInstance;
        public void IncrementTrigger(int index) { }
    }
}
