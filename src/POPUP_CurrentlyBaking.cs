/*
 * Shows the item an oven is currently baking, with its theme, stars, output, bake time and a
 * countdown, and lets the player discard the batch after confirming. Init checks the oven, fills
 * every field and only then activates the popup. Update then refreshes the countdown from that
 * oven about once per second. Discarding goes through a yes/no popup whose YES callback trashes
 * the batch and plays the exit animations.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRAVEDEX.UI.PopupManagerSystem;
using DRAVEDEX.Utility;

public class POPUP_CurrentlyBaking : MonoBehaviour
{
    public Sprite enabledStarSprite;
    public Sprite disabledStarSprite;
    public Style_PopupBG stylePopupBG;
    public Image icon;
    public Text titleText;
    public Image star1;
    public Image star2;
    public Image star3;
    public Text makesQuantityText;
    public Text bakeTimeText;
    public Text bakeTimeScaleText;
    public Text timerText;
    public Animator fadeAnimator;
    public Animator popupAnimator;
    Oven selectedOven;
    float timer = 0f;

    public void Init(Oven oven)
    {
        if (oven == null)
        {
            Debug.LogError("Oven is NULL");
            gameObject.SetActive(false);
            return;
        }

        // An available oven has nothing baking, so there is nothing to show.
        if ( oven.isAvailable )
        {
            Debug.LogWarning("Oven isn't baking?");
            gameObject.SetActive(false);
            return;
        }
        selectedOven = oven;

        icon.sprite = oven.BakingItem.icon;
        titleText.text = oven.BakingItem.itemName;
        // Pack styling needs both a pack item and a loaded pack manager. Otherwise the default
        // style is used.
        if (oven.BakingItem.IsContentPackItem && ContentPackController.SharedInstance.CurrentPackManager != null)
        {
            stylePopupBG.SetStyle(ContentPackController.SharedInstance.CurrentPackManager.stylePopupBG);
        }
        else
        {
            stylePopupBG.SetStyle(GameController.SharedInstance.defaultStylePopupBG);
        }
        int stars = oven.BakingItem.HowManyStars;
        // Uses the same star mapping as the other item popups: 3 or more lights all three, and 0
        // or less lights none.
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

        // Unlike the cookbook, the count is shown without an x prefix.
        makesQuantityText.text = oven.BakingItem.makesQuantity.ToString("N0");
        bakeTimeText.text = GameController.SimplifySeconds(oven.BakingItem.BakeTime).ToString("#.#");
        bakeTimeScaleText.text = GameController.SimplifySecondsSuffix(oven.BakingItem.BakeTime);
        timerText.text = TimeSystem.secondsToTimeString(oven.TimeRemaining, 0, TimeSystem.TimeStringType.Minimal);

        // Activated last, so when the popup is opened through Init, selectedOven is already set
        // before Update reads it.
        gameObject.SetActive(true);

    }

    private void Update()
    {
        // Accumulates frame time and redraws the countdown once a second has passed. Resetting to
        // zero drops the leftover, so refreshes are at least one second apart.
        timer += Time.deltaTime;
        if (timer >= 1f)
        {
            timer = 0f;
            timerText.text = TimeSystem.secondsToTimeString(selectedOven.TimeRemaining, 0, TimeSystem.TimeStringType.Minimal);
        }
    }

    public void ButtonClosePopup()
    {
        fadeAnimator.SetTrigger("Exit");
        popupAnimator.SetTrigger("Exit");
    }

    public void ButtonTrashBatch()
    {
        // NO has no callback and only dismisses. YES calls ConfirmBatchDelete.
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle, new List<PopupButton>() { new PopupButton(ButtonThemes.Negative, "NO"), new PopupButton(ButtonThemes.Positive, "YES", ConfirmBatchDelete) }, new List<string>() { "Are you sure?", "Do you want to throw away this batch to free up this oven?" });
    }
    public void ConfirmBatchDelete()
    {
        selectedOven.TrashBatch();
        ButtonClosePopup();
    }
}
