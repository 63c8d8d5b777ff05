using UnityEngine;
using DRAVEDEX.Data;

namespace DRAVEDEX.UI.Survey
{
    /// <summary>
    /// Counts the survey triggers (saved) and asks the survey the first time trigger 0 is counted,
    /// so it is asked once.
    /// </summary>
    public class SurveyController : MonoBehaviour
    {
        public const string DATA_KEY_TRIGGER = "SurveyTrigger_";

        public static SurveyController SharedInstance;

        public SurveyPopups surveyPopups;

        void Awake()
        {
            SharedInstance = this;
        }

        public void IncrementTrigger(int index)
        {
            int count = DataController.GetInt(DATA_KEY_TRIGGER + index) + 1;
            DataController.SetInt(DATA_KEY_TRIGGER + index, count);
            DataController.Save();
            Debug.Log("Survey trigger " + index + ": " + count);

            if (index == 0 && count == 1)
            {
                surveyPopups.DisplaySurveyPopup();
            }
        }
    }
}
