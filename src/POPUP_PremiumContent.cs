/*
 * Lists the content packs as promo tiles: one goes in a featured slot and the rest are
 * instantiated into a scroll view, all built once in Start. In paid mode, the first pack whose
 * calendar event is active is featured. Otherwise the first pack reached while the featured slot
 * still reports DLC.None fills it. The nested PremiumUpgradeDetails resolves a promo sprite for a
 * DLC value and opens that DLC through GameController.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRAVEDEX.UI.PopupManagerSystem;

public class POPUP_PremiumContent : MonoBehaviour
{
    [System.Serializable]
    public class PremiumUpgradeDetails
    {
        public ContentPackController.DLC dlc;

        private Sprite _promoImage;
        public Sprite PromoImage
        {
            get
            {
                // Lookup order is the cached sprite, then the special Premium graphic (never
                // cached), then the found pack's graphic (cached). When no pack is found the
                // result is null, and later reads repeat the search.
                if (_promoImage != null)
                {
                    return _promoImage;
                }

                if (dlc == ContentPackController.DLC.Premium) // special case
                {
                    return ContentPackController.SharedInstance.premiumPromoGraphic;
                }
                else
                {
                    ContentPackController.ContentPack foundPack = ContentPackController.FindContentPack(dlc);
                    if (foundPack != null)
                    {
                        _promoImage = foundPack.promoGraphic; // cache it
                        return foundPack.promoGraphic;
                    }
                    else
                    {
                        return null;
                    }
                }


            }
        }

        public void OpenPopup()
        {
            GameController.SharedInstance.OpenPackDLC(dlc);
        }
    }

    [Header("References")]
    public GameObject objPrefabPremiumUpgrade;
    public PremiumUpgrade featuredPremiumUpgrade;
    public ScrollRect otherUpgradesScrollRect;

    void Start()
    {
        SetupPremiumUpgrades();
    }


    void SetupPremiumUpgrades()
    {
        //Find the one to feature
        List<ContentPackController.DLC> dlcsCreated = new List<ContentPackController.DLC>();

        if (GameController.PAID_VERSION_MODE)
        {
            foreach (ContentPackController.ContentPack contentPack in ContentPackController.SharedInstance.contentPacks)
            {
                //Check Promo
                if (contentPack.IsCalendarEventActive)
                {
                    featuredPremiumUpgrade.Init(contentPack.product, contentPack.promoGraphic, contentPack.OpenStorePopup);
                    dlcsCreated.Add(contentPack.product);
                    break;
                }
            }
        }

        //Delete all the old templates

        otherUpgradesScrollRect.content.RemoveChildren();

        foreach (ContentPackController.ContentPack contentPack in ContentPackController.SharedInstance.contentPacks)
        {
            if (!dlcsCreated.Contains(contentPack.product))
            {
                // If the featured slot's dlc still reads None, this pack takes the slot; otherwise
                // a copy of the prefab is created under the scroll content and initialised with
                // the pack.
                if(featuredPremiumUpgrade.dlc == ContentPackController.DLC.None)
                {
                    featuredPremiumUpgrade.Init(contentPack.product, contentPack.promoGraphic, contentPack.OpenStorePopup);
                    dlcsCreated.Add(contentPack.product);
                }
                else
                {
                    GameObject premiumUpgradeTemp = Instantiate(objPrefabPremiumUpgrade, otherUpgradesScrollRect.content); 
                    premiumUpgradeTemp.GetComponent<PremiumUpgrade>().Init(contentPack.product, contentPack.promoGraphic, contentPack.OpenStorePopup);
                }
            }
        }
    }

    public void OpenPremiumContent()
    {
        gameObject.SetActive(true);
    }

    public void RestorePurchasePopup()
    {
        // Shows a fixed help message with one CLOSE button; the empty first button is a
        // placeholder with no action.
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle,
            new List<PopupButton>()
            {
            new PopupButton(ButtonThemes.None, "", null),
            new PopupButton(ButtonThemes.Normal, "CLOSE", null)
            },
           new List<string>()
            {
             "Unable Restore Purchase?",
             "In-App purchases should restore automatically if you're logged in with the account you made the purchase with. If this isn't working for you please contact us at support@bakerystudio.example with your order number. Thank you!"
            },

            null);
    }
}
