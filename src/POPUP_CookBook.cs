/*
 * Drives the recipe book popup. It shows the selected baked item's stars, rewards, bake time,
 * output count and ingredient bars, and lets the player bake that item in the selected oven or
 * flip between the default book and the active content pack's book. A static counter,
 * ui_update_code, ties the pieces together: tab changes, SetSelected and baking all bump it, and
 * Update rebuilds the whole view once on the next frame after any bump. The selected item and oven
 * are static, so they can be set without an instance of the popup. Closing and swapping are timed
 * coroutines that line sounds up with animator triggers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.Audio;

public class POPUP_CookBook : MonoBehaviour
{
    [Header("References")]
    public Sprite enabledStarSprite;
    public Sprite disabledStarSprite;
    [Header("UI")]
    public Style_PopupBG stylePopupBG;
    public Image icon;
    public Text titleText;
    public Image star1;
    public Image star2;
    public Image star3;
    public Text makesQuantityText;
    public Text bakeTimeText;
    public Text bakeTimeScaleText;
    public Text experienceText;
    public Image bonusCurrencyIcon;
    public Text bonusCurrencyText;
    [Header("Components")]
    public RecipeList recipeList;
    public Animator fadeAnimator;
    public Animator popupAnimator;
    public TabControllerBakedItemCategories tabController;
    public GameObject prefabIngredientBar;
    public ScrollRect ingredientsScrollRect;
    public GameObject buttonReadyToBake;
    public GameObject buttonNotReadyToBake;
    public GameObject objButtonSwapBook;
    [HideInInspector]
    public bool isDefaultCookbook = true;
    public GuideIndicator guideIngredients;
    /// <summary>
    /// Static, so the selection persists across openings and every instance shares it. SetSelected
    /// changes it and a book swap clears it to null.
    /// </summary>
    public static BakedItem selectedItem;
    public static Oven selectedOven;
    /// <summary>
    /// Global change counter. Bumping it from anywhere makes every enabled popup rebuild once,
    /// because each one compares it against its own copy in Update.
    /// </summary>
    static public int ui_update_code = 0;
    private int current_ui_update_code = 0;
    /// <summary>
    /// Blocks a second swap while DelaySwap is still running.
    /// </summary>
    bool isSwapping = false;

    private void OnEnable()
    {
        // Waits for the open animation before scrolling the ingredient list back to the top.
        StartCoroutine(DelayResetScroll());
        tabController.OnTabUpdate += HandleOnTabUpdate;
        // A swap cut short by closing the popup must not block the next one.
        isSwapping = false;
    }

    private void OnDisable()
    {
        // Guarded because OnDisable also runs during teardown, when the referenced tab controller
        // may already be destroyed.
        if (tabController != null)
        {
            tabController.OnTabUpdate -= HandleOnTabUpdate;
        }
    }

    private void HandleOnTabUpdate(BakedItem.Categories category)
    {
        recipeList.UpdateSelected(category);
        // The bump makes Update redraw the details and the recipe list after the category filter
        // changes.
        ui_update_code++;
    }

    IEnumerator DelayedWoosh()
    {
        // The delay lines the sound up with the exit or swap animation, and the tab filters are
        // disabled at the same moment.
        yield return new WaitForSeconds(0.4f);
        tabController.DisableTabFilters();
        SoundManager.SharedInstance.PlaySound(SoundKeys.woosh);
    }
    public void ButtonClosePopup()
    {
        StartCoroutine(DelayedWoosh());
        fadeAnimator.SetTrigger("Exit");
        popupAnimator.SetTrigger("Exit");
        // Deactivation waits one second so the exit animations can play. It also outlasts the 0.4
        // second woosh, which would stop if the object went inactive first, because coroutines
        // halt on deactivation.
        StartCoroutine(DelayExit());
    }
    IEnumerator DelayExit()
    {
        yield return new WaitForSeconds(1);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // Redraws at most once per frame however many bumps happened since the last check. For
        // example, a tab change and a selection in the same frame cause a single UpdateUI.
        if (current_ui_update_code != ui_update_code)
        {
            current_ui_update_code = ui_update_code;
            UpdateUI();
        }
    }
    private void UpdateUI()
    {
        // The swap button is only shown while a content pack is active.
        if (ContentPackController.SharedInstance.ActivePack != null)
        {
            objButtonSwapBook.SetActive(true);
        }
        else
        {
            objButtonSwapBook.SetActive(false);
        }

        // Must run before the bonus section below. With no active pack it resets isDefaultCookbook
        // to true, and that flag decides whether bonus currency is shown.
        SetCookbookTheme();


        // With nothing selected, only the theme, swap button and recipe list are refreshed, and
        // the detail panel keeps whatever it last showed.
        if (selectedItem != null)
        {
            icon.sprite = selectedItem.icon;
            titleText.text = selectedItem.itemName;
            int stars = selectedItem.HowManyStars;
            // The star count lights sprites from left to right. Anything at or above 3 lights all
            // three, 2 lights star1 and star2, and 0 or a negative value lights none.
            if (stars >= 3)
            {
                star1.sprite = enabledStarSprite;
                star2.sprite = enabledStarSprite;
                star3.sprite = enabledStarSprite;
            }
            else if (stars == 2)
            {
                star1.sprite = enabledStarSprite;
                star2.sprite = enabledStarSprite;
                star3.sprite = disabledStarSprite;

            }
            else if (stars == 1)
            {
                star1.sprite = enabledStarSprite;
                star2.sprite = disabledStarSprite;
                star3.sprite = disabledStarSprite;
            }
            else
            {
                star1.sprite = disabledStarSprite;
                star2.sprite = disabledStarSprite;
                star3.sprite = disabledStarSprite;
            }
            
            // N0 adds group separators and no decimals, so 1500 experience shows as +1,500 under
            // an English culture.
            experienceText.text = "+" + selectedItem.getExperience().ToString("N0");
            // The default book never shows pack bonus currency, and its icon sprite is cleared as
            // well.
            if (isDefaultCookbook)
            {
                bonusCurrencyIcon.sprite = null;
                bonusCurrencyIcon.gameObject.SetActive(false);
                bonusCurrencyText.text = "";
                bonusCurrencyText.gameObject.SetActive(false);
            }
            else
            {
                int bonus = selectedItem.getBonusCurrencyCredits();
                // With no bonus or no pack manager the icon and text are hidden.
                if (bonus > 0 && ContentPackController.SharedInstance.CurrentPackManager != null)
                {
                    bonusCurrencyIcon.sprite = ContentPackController.SharedInstance.CurrentPackManager.packCurrency.currencyIcon;
                    bonusCurrencyIcon.gameObject.SetActive(true);
                    bonusCurrencyText.text = "+" + bonus.ToString("N0");
                    bonusCurrencyText.gameObject.SetActive(true);
                }
                else
                {
                    bonusCurrencyIcon.gameObject.SetActive(false);
                    bonusCurrencyText.gameObject.SetActive(false);
                }
            }
            
            // The number and its suffix come from two GameController helpers fed the same
            // BakeTime. The #.# pattern keeps at most one decimal and drops a trailing zero, so
            // 1.5 prints 1.5 and 3.0 prints 3.
            bakeTimeText.text = GameController.SimplifySeconds(selectedItem.BakeTime).ToString("#.#");
            bakeTimeScaleText.text = GameController.SimplifySecondsSuffix(selectedItem.BakeTime);
            makesQuantityText.text = "x" + selectedItem.makesQuantity.ToString("N0");



            // Old bars are cleared first. Destroy takes effect at the end of the frame, so
            // removing children while enumerating the content transform does not disturb the loop.
            foreach (Transform child in ingredientsScrollRect.content)
            {
                Destroy(child.gameObject);
            }

            // Starts as ready and turns false on any ingredient the pantry cannot cover. Steps
            // with no ingredient are only logged and never block baking.
            bool hasIngredients = true;
            foreach (RecipeStep rStep in selectedItem.MainRecipe.recipeSteps)
            {
                if (rStep.ingredient != null)
                {
                    GameObject obj = Instantiate(prefabIngredientBar, ingredientsScrollRect.content);
                    IngredientBar ib = obj.GetComponent<IngredientBar>();
                    ib.Init(rStep.ingredient, rStep.quantity);

                    // A temporary inventory record carries the hash and quantity for the pantry
                    // lookup.
                    InventoryItem ipi = new InventoryItem();
                    ipi.itemHash = rStep.ingredient.hashName;
                    ipi.quantity = rStep.quantity;
                    if (!Inventory.Pantry.Has(ipi, false, false))
                    {
                        hasIngredients = false;
                        // Missing ingredients move to the top of the list. With three ingredients
                        // and only the third missing, the third bar is shown first.
                        obj.transform.SetAsFirstSibling();
                    }
                } else
                {
                    Debug.LogWarning("Ingredient for '" + selectedItem.itemName + "' not found in Catalog!");
                }
            }


            if (hasIngredients)
            {
                buttonNotReadyToBake.SetActive(false);
                buttonReadyToBake.SetActive(true);
                // Reaching the ready state completes the ingredients guide step.
                guideIngredients.TriggerComplete();
            }
            else
            {
                buttonReadyToBake.SetActive(false);
                buttonNotReadyToBake.SetActive(true);
            }
        }
    }
    private void SetCookbookTheme()
    {
        if (isDefaultCookbook)
        {
            SetDefaultCookbookTheme();
        } else
        {
            SetPackCookbookTheme();
        }
        

        // The recipe list is redrawn on every theme pass, whichever book is active.
        recipeList.UpdateUI();
    }
    private void SetDefaultCookbookTheme()
    {
        stylePopupBG.SetStyle(GameController.SharedInstance.defaultStylePopupBG);
    }
    private void SetPackCookbookTheme()
    {
        // If the pack is gone while the pack book is selected, this falls back to the default book
        // and hides the swap button.
        if (ContentPackController.SharedInstance.ActivePack != null)
        {
            stylePopupBG.SetStyle(ContentPackController.SharedInstance.CurrentPackManager.stylePopupBG);
        } else
        {
            objButtonSwapBook.SetActive(false);
            isDefaultCookbook = true;
            SetDefaultCookbookTheme();
        }
        
    }
    IEnumerator DelayResetScroll(float delay = 0.4f)
    {
        yield return new WaitForSeconds(delay);
        ingredientsScrollRect.StopMovement();
        // StopMovement first, so scroll inertia does not carry the list away again. Then a Y of 0
        // returns the content to its top anchor.
        ingredientsScrollRect.content.anchoredPosition = new Vector2(ingredientsScrollRect.content.anchoredPosition.x, 0f);
    }
    public static void SetSelected(InventoryItem inventoryItem)
    {
        // The as cast turns a non-baked item into a null selection. The counter only moves on a
        // real change, so reselecting the same item causes no redraw.
        BakedItem selectedItemTemp = inventoryItem.item as BakedItem;
        if (selectedItem != selectedItemTemp)
        {
            selectedItem = selectedItemTemp;
            ui_update_code++;
        }
    }
    public void ButtonBakeSelected()
    {
        // Requires an item, an oven and that oven being free. Otherwise the tap does nothing.
        if (selectedItem != null && selectedOven != null && selectedOven.isAvailable)
        {
            // Each recipe step's quantity is removed from the pantry, and steps with no ingredient
            // are only logged.
            foreach (RecipeStep rStep in selectedItem.MainRecipe.recipeSteps)
            {
                if (rStep.ingredient != null)
                {
                    InventoryItem item = new InventoryItem();
                    item.itemHash = rStep.ingredient.hashName;
                    item.quantity = rStep.quantity;
                    Inventory.Pantry.Remove(item);
                } else
                {
                    Debug.LogWarning("Ingredient for '" + selectedItem.itemName + "' not found in Catalog!");
                }
                
            }

            // In the paid build, baking marks the speedup guide complete if it is not already.
            if (GameController.PAID_VERSION_MODE)
            {
                if (!GuideIndicator.isComplete("speedup"))
                {
                    GuideIndicator.SetComplete("speedup", true);
                }
            }
            selectedOven.StartBaking(selectedItem);
            // The bump makes the view redraw against the reduced pantry as the popup starts
            // closing.
            ui_update_code++;
            ButtonClosePopup();
        }
    }

    public void ButtonSwapCookbook()
    {
        if (isSwapping == false)
        {
            isSwapping = true;
            // Two coroutines run side by side. DelaySwap changes the book, while DelayedWoosh
            // plays the first sound and disables the tab filters at 0.4 seconds.
            StartCoroutine(DelaySwap());
            StartCoroutine(DelayedWoosh());

        }
    }
    IEnumerator DelaySwap()
    {
        // Waits 0.2 seconds before the swap animation starts, then one more second before the
        // content is replaced.
        yield return new WaitForSeconds(.2f);
        popupAnimator.SetTrigger("Swap");

        yield return new WaitForSeconds(1f);
        isDefaultCookbook = !isDefaultCookbook;
        // Clearing the selection leaves the detail panel as it was until a new item is picked.
        // UpdateUI is called directly, not through the counter, so the new theme and recipe list
        // appear at once.
        selectedItem = null;
        UpdateUI();
        SoundManager.SharedInstance.PlaySound(SoundKeys.woosh);

        StartCoroutine(DelayResetScroll(0.2f));
        // The guard is released only after every step has run. A swap cut short by closing is
        // handled in OnEnable.
        isSwapping = false;
    }
}
