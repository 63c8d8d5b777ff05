/*
 * While enabled, listens for the device back press and answers it with a two-button popup asking
 * whether to close the app; choosing CLOSE quits the application.
 */
#region SelfRegion

using DRAVEDEX.Device;
using DRAVEDEX.UI.PopupManagerSystem;
using UnityEngine;

#endregion


public class HardwareEventResponder : MonoBehaviour
{
    void OnEnable()
    {
        // Subscribes only if the listener already exists when this component is enabled; a
        // listener created later is not picked up.
        if (HardwareListener.SharedInstance != null)
            HardwareListener.SharedInstance.OnBackPressed += HandleOnBackPressed;
    }

    void OnDisable()
    {
        // Removing the handler keeps a disabled or destroyed component from being called on later
        // back presses.
        if (HardwareListener.SharedInstance != null)
            HardwareListener.SharedInstance.OnBackPressed -= HandleOnBackPressed;
    }

    #region Private Methods

    void HandleOnBackPressed()
    {
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle,
            new System.Collections.Generic.List<PopupButton>
            {
                new PopupButton(ButtonThemes.Negative, "CLOSE", ConfirmClose),
                new PopupButton(ButtonThemes.Normal, "CANCEL", null)
            }, new System.Collections.Generic.List<string>
            {
                "Close Application?", "Are you sure you want to close\n" + UnityEngine.Application.productName + "?"
            }, null);
    }

    void ConfirmClose()
    {
        // Has no effect while running in the Unity editor.
        UnityEngine.Application.Quit();
    }

    #endregion
}
