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
    public abstract class SurveyPopups : MonoBehaviour
    {
        public abstract void DisplaySurveyPopup();
        public abstract void DisplayYesPopup();
        public abstract void DisplayNoPopup();
        public abstract void DisplayThankyou();
        public void Yes() { }
        public void No() { }
        public void Later() { }
        public void OpenRatingURL() { }
        public void OpenFeedbackURL() { }
    }
}
