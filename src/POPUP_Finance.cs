/*
 * Runs the finance popup's popular items panel and its market research button. It listens to the
 * business controller for popular item changes and to the category tabs, redrawing the popular
 * item slots and the recipe list when they fire. Update mirrors the research timer into a progress
 * bar and keeps the button disabled while research runs. The button is enabled again when a redraw
 * finds free popular item spaces.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class POPUP_Finance : MonoBehaviour
{
    [Header("Research UI")]
    public Sprite spriteButtonActive;
    public Sprite spriteButtonInactive;
    public Button buttonResearch;
    public Color buttonTextColorActive;
    public Color buttonTextColorInactive;
    public TextMeshProUGUI buttonResearchText;
    public GameObject objResearchBar;
    public Image researchBar;
    public TabControllerBakedItemCategories tabController;
    public RecipeList recipeList;

    [Header("Prefabs")]
    public List<PopularItemPrefab> popularItemPrefabs;


    private void Awake()
    {
        // Starts with the bar hidden and the button disabled, until OnEnable or Update decide
        // otherwise.
        objResearchBar.SetActive(false);
        SetResearchButtonActive(false);
    }
    private void OnEnable()
    {
        BusinessController.SharedInstance.OnPopularItemChange += UpdatePopularItemPrefabs;
        UpdatePopularItemPrefabs();
        if (BusinessController.SharedInstance.newlyDiscoveredPopularItem != null)
        {
            // A newly discovered popular item is shown once, then cleared so that reopening the
            // popup does not show it again.
            BusinessController.SharedInstance.DisplayPopularItemInfo(BusinessController.SharedInstance.newlyDiscoveredPopularItem);
            BusinessController.SharedInstance.newlyDiscoveredPopularItem = null;

        }
        tabController.OnTabUpdate += HandleOnTabUpdate;
        GameController.SharedInstance.upgradeManager.guideMarketResearch.TriggerCompleteIf(GameController.SharedInstance.upgradeManager.guideMarketResearch.requiredHash);
    }
    
    private void OnDisable()
    {
        // Both null checks cover teardown, when the controller or the tabs may be destroyed before
        // this popup.
        if (BusinessController.SharedInstance != null)
        {
            BusinessController.SharedInstance.OnPopularItemChange -= UpdatePopularItemPrefabs;
        }

        if (tabController != null)
        {
            tabController.OnTabUpdate -= HandleOnTabUpdate;
        }
    }

    private void HandleOnTabUpdate(BakedItem.Categories category)
    {
        recipeList.UpdateSelected(category);
    }


    private void Update()
    {
        if (BusinessController.SharedInstance.ResearchTimer > 0f)
        {
            // Deactivate while still in process
            if (buttonResearch.interactable)
            {
                SetResearchButtonActive(false);
            }

            if (!objResearchBar.activeSelf)
            {
                researchBar.fillAmount = 0f;
                objResearchBar.SetActive(true);
            }

            // ResearchPercent drives the fill directly. Unity clamps Image fill amounts to the
            // range 0 to 1.
            researchBar.fillAmount = BusinessController.SharedInstance.ResearchPercent;

            // Activate when finished
            if (BusinessController.SharedInstance.ResearchTimer <= 0f)
            {
                SetResearchButtonActive(true);
                objResearchBar.SetActive(false);
            }
        }
        else
        {
            // With no research running, the bar is hidden, but the button is left as it is.
            if (objResearchBar.activeSelf)
            {
                objResearchBar.SetActive(false);
            }
        }
    }
    void SetResearchButtonActive(bool active)
    {
        if (active)
        {
            buttonResearch.image.sprite = spriteButtonActive;
            buttonResearchText.color = buttonTextColorActive;
        }
        else
        {
            buttonResearch.image.sprite = spriteButtonInactive;
            buttonResearchText.color = buttonTextColorInactive;
        }

        buttonResearch.interactable = active;
    }

    private void UpdatePopularItemPrefabs()
    {
        // Update the popular items with fillers when no items
        for (int i = 0; i < popularItemPrefabs.Count; i++)
        {
            // Slot i shows popularItems[i] when it exists. Slots past the array's end, or with a
            // null entry, get null. For example, 3 slots and a 2-entry array fill slots 0 and 1
            // and leave slot 2 as a filler.
            if (i < BusinessController.SharedInstance.popularItems.Length && BusinessController.SharedInstance.popularItems[i] != null)
            {
                BusinessController.PopularItem item = BusinessController.SharedInstance.popularItems[i];
                popularItemPrefabs[i].Init(item);
            } else
            {
                popularItemPrefabs[i].Init(null);
            }
        }
        // Enabling happens here, not in Update. With no free spaces the button keeps its current
        // state.
        if (BusinessController.SharedInstance.NumberOfAvailablePopularItemSpaces > 0)
        {
            SetResearchButtonActive(true);
        }
    }

    public void ButtonResearchPopularItems()
    {
        // Starting research makes ResearchTimer positive, and Update then takes over the bar and
        // button.
        BusinessController.SharedInstance.ResearchPopularItems();
    }
}
