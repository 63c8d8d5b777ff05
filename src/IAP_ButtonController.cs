/*
 * Opens the Steam overlay on the store page of the DLC chosen in the inspector and adds the DLC to
 * the cart. Awake shows the Steam purchase object and destroys the Unity IAP one. If the overlay
 * is disabled or the DLC has no matching content pack, a popup asks the player to visit the store
 * instead.
 */
using DRAVEDEX.UI.PopupManagerSystem;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class IAP_ButtonController : MonoBehaviour {

 	public GameObject objUnityIAP;
	public GameObject objSteamIAP;
    public ContentPackController.DLC dlc;
	
	void Awake()
	{
		objSteamIAP.SetActive(true);
		Destroy(objUnityIAP);
	}

	public void ButtonPressSteam()
    {
        // Stays true unless the overlay store call is made.
        bool fallback = true;

        if (SteamUtils.IsOverlayEnabled()) {
            ContentPackController.ContentPack dlcPack = ContentPackController.FindContentPack(dlc);
            if(dlcPack != null) {
                SteamFriends.ActivateGameOverlayToStore(new AppId_t(dlcPack.steamAppID), EOverlayToStoreFlag.k_EOverlayToStoreFlag_AddToCartAndShow);
                fallback = false;
            }
        }
       
        if (fallback) {
            List<PopupButton> popupButtons = new List<PopupButton>() {
                    new PopupButton(ButtonThemes.None, ""),
                    new PopupButton(ButtonThemes.Normal, "OKAY")
                };
            List<string> titles = new List<string>() {
                   "Unable to Open Store Page",
                   "There was a problem opening the store page. The overlay maybe disabled?\n\nPlease visit the steam store to purchase this DLC."
                };
            PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle, popupButtons, titles);
        }
	}


}
