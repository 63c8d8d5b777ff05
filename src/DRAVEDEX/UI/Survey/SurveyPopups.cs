using UnityEngine;
using DRAVEDEX.Data;

namespace DRAVEDEX.UI.Survey
{
    /// <summary>
    /// The survey's answers: Yes leads to the rating request, No to the feedback invitation;
    /// either one answers the survey, so it is not asked again. Subclasses lay out the popups.
    /// </summary>
    public abstract class SurveyPopups : MonoBehaviour
    {
        [Header("Links")]
        public string ratingURL;
        public string feedbackURL;

        public abstract void DisplaySurveyPopup();
        public abstract void DisplayYesPopup();
        public abstract void DisplayNoPopup();
        public abstract void DisplayThankyou();

        public void Yes()
        {
            Answered();
            DisplayYesPopup();
        }

        public void No()
        {
            Answered();
            DisplayNoPopup();
        }

        public void Later()
        {
            Debug.Log("Survey: rating later");
        }

        public void OpenRatingURL()
        {
            Application.OpenURL(ratingURL);
            DisplayThankyou();
        }

        public void OpenFeedbackURL()
        {
            Application.OpenURL(feedbackURL);
        }

        void Answered()
        {
            DataController.SetBool(SurveyController.DATA_KEY_ANSWERED, true);
            DataController.Save();
        }
    }
}
