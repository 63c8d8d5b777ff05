/*
 * Supplies this game's wording for the four survey popups, each shown through the shared
 * PopupManager instance. The question popup's buttons call No or Yes. The yes popup offers the
 * rating link or Later, and the no popup offers the feedback link.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using DRAVEDEX.UI.PopupManagerSystem;
using DRAVEDEX.UI.Survey;

public class SurveyPopups_BB3 : SurveyPopups
{
    public override void DisplaySurveyPopup()
    {
        // The Simple template gets a single string, while the SimpleTitle popups below pass a
        // title string followed by a body string.
        PopupManager.SharedInstance.Display(PopupTemplateName.Simple, new List<PopupButton>() { 
            new PopupButton(ButtonThemes.Negative, "NOT REALLY", No), 
            new PopupButton(ButtonThemes.Positive, "YES I AM", Yes)}, new List<string>() { "Are you enjoying this game?" });
    }
    public override void DisplayYesPopup()
    {
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle, new List<PopupButton>() { 
            new PopupButton(ButtonThemes.Normal, "LATER", Later), 
            new PopupButton(ButtonThemes.Positive, "SURE", OpenRatingURL) }, 
            new List<string>() { "That's Fantastic!", "Can you give us a 5 star review?\n★ ★ ★ ★ ★\n\nIt helps a lot and enables us to keep adding more content and features.\n" });
    }
    public override void DisplayNoPopup()
    {
        // I DON'T KNOW is given no callback, unlike the others, and the spaces padding the title
        // are part of the displayed text.
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle, new List<PopupButton>() { 
            new PopupButton(ButtonThemes.Negative, "I DON'T KNOW"), 
            new PopupButton(ButtonThemes.Positive, "MESSAGE US", OpenFeedbackURL) }, 
            new List<string>() { "          We're sorry to hear that!          ", "\nWhat would you change to make it better?\n" });
    }

    public override void DisplayThankyou()
    {
        // CLOSE also has no callback; the first entry is an empty button with ButtonThemes.None
        // placed before it.
        PopupManager.SharedInstance.Display(PopupTemplateName.Simple, new List<PopupButton>() {
            new PopupButton(ButtonThemes.None, ""),
            new PopupButton(ButtonThemes.Normal, "CLOSE") }, 
            new List<string>() { "\nThank you very much!\n" });
    }


}
