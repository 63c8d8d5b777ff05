using DRAVEDEX.Data;
using DRAVEDEX.Game.InventorySystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecipeList : MonoBehaviour
{
    [Header("Settings")]
    public BakedItem.Categories category;
    public bool isCookbook;
    public SortingMode sortingMode;

    [Header("Prefabs")]
    public GameObject prefabRecipeBar;
    public GameObject prefabRecipeBarGhost;

    [Header("Local Connection")]
    public ScrollRect scrollRect;
    public GameObject noRecipesMessage;

    [HideInInspector]
    public List<BakedItem> unlockedRecipeList;

    private bool enableSort = false;
    /// <summary>
    /// Starts true so the first enable with a non-default cookbook rebuilds the cached list.
    /// </summary>
    private bool lastCookbookModeDefault = true;    // Needed to refresh the list when swapping cookbooks


        
    private void Awake()
    {
        unlockedRecipeList = new List<BakedItem>();
    }

    /// <summary>
    /// Static, so setting it forces one rebuild in whichever RecipeList updates next, and that list
    /// clears the flag for all.
    /// </summary>
    public static bool shouldUpdateRecipeList = true;
    private void OnEnable()
    {
        enableSort = true;
        UpdateUI();
        // The scroll reset waits so the new bars have been laid out before the position is set.
        StartCoroutine(DelayResetScroll());
    }

    public void UpdateSelected(BakedItem.Categories category)
    {
        this.category = category;
        UpdateUI();
    }

    public void UpdateUI()
    {
        // To refresh the list when swapping cookbooks
        if (isCookbook == true)
        {
            if (lastCookbookModeDefault != GameController.SharedInstance.cookBook.isDefaultCookbook)
            {
                lastCookbookModeDefault = GameController.SharedInstance.cookBook.isDefaultCookbook;

                // Emptying the cache makes the block below refetch from the newly selected
                // cookbook.
                unlockedRecipeList.Clear();
                StartCoroutine(DelayResetScroll(0.2f));
            }
        }

        // Refresh the entire Finance system
        if (shouldUpdateRecipeList == true)
        {
            shouldUpdateRecipeList = false;

            unlockedRecipeList.Clear(); // It's a prefetch so clear it first and rebuild it
            StartCoroutine(DelayResetScroll(0.2f));
        }


        // Reset the Content of the ScrollView
        ClearContent();

        // How this works is that this class is attached to a prefab so
        // only ONCE should it pre-fetch after the item is cleared
        // Do it this way to lighten the load
        if (unlockedRecipeList.Count <= 0)
        {
            enableSort = true;  // IF you pre-fetch, you have to account for sorting too

            foreach (BakedItem bakedItem in ItemList)
            {
                if (bakedItem.IsRecipeUnlocked == true)
                {
                    unlockedRecipeList.Add(bakedItem);
                }
            }
        }

        // Sorting (Don't sort if already done as this is static)
        if (unlockedRecipeList.Count > 0 && enableSort == true)
        {
            // Sorting runs once per enable or refetch; later category changes reuse the cached
            // order.
            enableSort = false;

            // Sorting by inventory count both ways
            if (sortingMode == SortingMode.InventoryCountLowToHigh)
            {
                // Undefined keeps catalogue order.
                unlockedRecipeList.Sort((b1, b2) => b1.TotalQuantity.CompareTo(b2.TotalQuantity));
            }
            else if (sortingMode == SortingMode.InventoryCountHighToLow)
            {
                unlockedRecipeList.Sort((b1, b2) => b2.TotalQuantity.CompareTo(b1.TotalQuantity));
            }
        }


        int spawnedBars = 0;
        foreach (BakedItem bakedItem in unlockedRecipeList)
        {
            // Buttons and the Cat
            if (bakedItem.category == category || category == BakedItem.Categories.Undefined)
            {
                spawnedBars++;

                // Setup the prefab
                GameObject obj = Instantiate(prefabRecipeBar, scrollRect.content);

                // Other stuff for new Cookbook
                InventoryItem item = new InventoryItem();
                item.itemHash = bakedItem.hashName;
                if (isCookbook == true)
                {
                    // The first bar shown becomes the selection when nothing is selected yet.
                    if (POPUP_CookBook.selectedItem == null)
                    {
                        POPUP_CookBook.SetSelected(item);
                    }
                    // Highlights the bar whose recipe is the cookbook's current selection.
                    obj.GetComponent<RecipeBar>().Init(item, POPUP_CookBook.SetSelected, POPUP_CookBook.selectedItem == bakedItem);
                }
                else
                {
                    // Init Finance
                    obj.GetComponent<ItemFinanceBar>().Init(bakedItem);
                }
            }
        }

        // If no items...
        if (spawnedBars <= 0)
        {
            noRecipesMessage.SetActive(true);
            return;
        }
        else
        {
            noRecipesMessage.SetActive(false);
        }


        // Need to populate the empty spots for aesthetics - Forces a 5 item view
        spawnedBars = 5 - spawnedBars;
        if (spawnedBars > 0)
        {
            for (int i = 0; i < spawnedBars; i++)
            {
                Instantiate(prefabRecipeBarGhost, scrollRect.content);
            }
        }        
    }




    private List<BakedItem> ItemList
    {
        // Sets the cookbook correctly so workers can use it
        get
        {
            // Finance lists show pack recipes followed by the base catalogue; a cookbook not on
            // default shows only pack recipes.
            if (!isCookbook && ContentPackController.SharedInstance.ActivePack != null)
            {
                List<BakedItem> items = new List<BakedItem>();

                items.AddRange(ContentPackController.SharedInstance.CurrentPackManager.GetPackBakedItems());
                items.AddRange(Catalog.GetAll<BakedItem>());

                return items;
            }
            else if (!GameController.SharedInstance.cookBook.isDefaultCookbook && ContentPackController.SharedInstance.ActivePack != null)
            {
                return ContentPackController.SharedInstance.CurrentPackManager.GetPackBakedItems();
            }
            else
            {
                return Catalog.GetAll<BakedItem>();
            }
        }
    }


    public IEnumerator DelayResetScroll(float delay = 0.3f)
    {
        yield return new WaitForSeconds(delay);
        scrollRect.StopMovement();
        // Only y is reset to the top; x keeps its anchored position.
        scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x, 0);
    }

    private void ClearContent()
    {
        foreach (Transform child in scrollRect.content)
        {
            Destroy(child.gameObject);
        }
    }

    public enum SortingMode
    {
        Undefined,
        InventoryCountLowToHigh,
        InventoryCountHighToLow
    }
}
