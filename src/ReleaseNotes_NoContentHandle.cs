/*
 * Shows a simple popup saying no release information is available, with an OKAY button.
 */
using UnityEngine;
using DRAVEDEX.UI.PopupManagerSystem;
using System.Collections.Generic;
#pragma warning disable 108,414

public class ReleaseNotes_NoContentHandle : MonoBehaviour {
    public void NoContentPopup() {
        // The first button has no theme and empty text; the second is the positive OKAY.
        PopupManager.SharedInstance.Display(PopupTemplateName.Simple,
            buttons: new List<PopupButton>(){
                new PopupButton(ButtonThemes.None, ""),
                new PopupButton(ButtonThemes.Positive, "OKAY")
            },
            lines: new List<string>() { "No new information has been posted at this time." }
        );
    }
}
