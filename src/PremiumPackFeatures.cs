/*
 * Presents a DLC pack's feature list along with its owned or activation state, and rebuilds
 * everything each time the object is enabled. UpdateUI first empties both containers and then
 * decides ownership. It switches between the not-owned and purchased views, labels the activate
 * button, and fills the small and large containers with one card per feature each.
 * ButtonPressActivateToggle changes the active pack through the shared ContentPackController,
 * rebuilds the view, and closes the panel.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Intended for upgrade/new features & dlc packs

public class PremiumPackFeatures : MonoBehaviour
{
    /// <summary>
    /// Serializable so features can be listed in the Inspector; each entry yields two cards, one
    /// small and one large.
    /// </summary>
    [System.Serializable]
    public class PackFeature
    {
        public string title;
        [TextArea(2, 3)]
        public string desc;
        public Sprite icon;
    }

    public List<PackFeature> packFeatures;

    [Header("Purchase Settings")]
    public ContentPackController.DLC dlc;
    public GameObject objNotOwned;
    public GameObject objAlreadyPurchased;

    [Header("UI")]
    public GameObject prefabFeatureSmall;
    public GameObject prefabFeatureLarge;
    public Transform smallContainer;
    public Transform largeContainer;
    public ScrollRect scrollRect;
    public RectTransform headerGraphicMaskTransform;
    public Button closeButton;

    [Header("Activation (If Applicable)")]
    public Sprite spriteButtonGreen;
    public Sprite spriteButtonRed;
    public Button buttonActivate;
    public TextMeshProUGUI activateText;

    private const string ACTIVATE_TEXT = "ACTIVATE";
    private const string DEACTIVATE_TEXT = "DEACTIVATE";


    private void Awake()
    {
    }

    private void OnEnable()
    {
        UpdateUI();
    }


    // private functions
    private void Clear(Transform container)
    {
        foreach (Transform child in container)
        {
            Destroy(child.gameObject);
        }
    }

    private void UpdateUI()
    {
        Clear(smallContainer);
        Clear(largeContainer);

        // Owned or not?
        bool isDLCUnlocked = false;
        // Ownership is only queried while Steam is initialized; otherwise the pack counts as not
        // owned unless it is the active pack.
        if (SteamManager.Initialized == true)
        {
            isDLCUnlocked = ContentPackController.IsUnlockedDLC(dlc);
        }

        // Is Premium Already Activated?
        bool hasPremiumEnabled = false;
        // A pack that is currently active counts as owned even if the ownership check failed or
        // was skipped.
        if (ContentPackController.SharedInstance.ActivePack != null && ContentPackController.SharedInstance.ActivePack.product == dlc)
            hasPremiumEnabled = true;

        // Do the UI changes
        if (isDLCUnlocked || hasPremiumEnabled)
        {
            objNotOwned.SetActive(false);
            objAlreadyPurchased.SetActive(true);
            // The activate button is optional; when set, it shows green ACTIVATE while another
            // pack or none is active, and red DEACTIVATE while this pack is.
            if (buttonActivate != null)
            {
                if (ContentPackController.SharedInstance.ActivePack == null || ContentPackController.SharedInstance.ActivePack.product != dlc)
                {
                    activateText.text = ACTIVATE_TEXT;
                    buttonActivate.image.sprite = spriteButtonGreen;
                }
                else
                {
                    activateText.text = DEACTIVATE_TEXT;
                    buttonActivate.image.sprite = spriteButtonRed;
                }
            }
        }
        else
        {
            objNotOwned.SetActive(true);
            objAlreadyPurchased.SetActive(false);
        }


        foreach (PackFeature packFeature in packFeatures)
        {
            GameObject obj = Instantiate(prefabFeatureSmall, smallContainer);
            obj.GetComponent<PrefabPackFeature>().Init(packFeature);
        }

        foreach (PackFeature packFeature in packFeatures)
        {
            GameObject obj = Instantiate(prefabFeatureLarge, largeContainer);
            obj.GetComponent<PrefabPackFeature>().Init(packFeature);
        }
    }



    // Called by Button  (If used)
    public void ButtonPressActivateToggle()
    {
        if (buttonActivate != null)
        {
            // Activates this pack when another pack or none is active; otherwise deactivates the
            // active pack, which is this one.
            if (ContentPackController.SharedInstance.ActivePack == null || ContentPackController.SharedInstance.ActivePack.product != dlc)
            {
                ContentPackController.SharedInstance.Activate(dlc);
            }
            else
            {
                ContentPackController.SharedInstance.DeactivateActive();
            }
            UpdateUI();

            // Reload the Upgrades area
            GameController.SharedInstance.upgradeManager.gameObject.SetActive(false);   // Forces a reload when opened
            // Invoking the close button's onClick runs its closing listeners as if the player had
            // pressed it.
            closeButton.onClick.Invoke();
        }
    }


}
