using UnityEngine;

namespace DRAVEDEX.UI.Survey
{
    /// <summary>
    /// The survey's answers: Yes leads to the rating request, No to the feedback invitation.
    /// Subclasses lay out the popups.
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
            DisplayYesPopup();
        }

        public void No()
        {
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
    }
}
