/*
 * Opens the price editor for one inventory item. Init resolves the item to a baked item, hands it
 * to the finance bar and picks the pack or default background style. Anything that is not a baked
 * item plays the exit animations instead.
 */
using UnityEngine;
using DRAVEDEX.Game.InventorySystem;

public class POPUP_EditItemPrice : MonoBehaviour
{
    [Header("FX")]
    public Animator fadeAnimator;
    public Animator popupAnimator;

    [Header("Reference")]
    public ItemFinanceBar itemFinanceBar;
    public Style_PopupBG stylePopupBG;

    public void Init(InventoryItem ii)
    {
        BakedItem item = ii.GetItem<BakedItem>();
        if (item != null)
        {
            itemFinanceBar.Init(item);
            // Pack styling needs both a pack item and a loaded pack manager.
            if (item.IsContentPackItem && ContentPackController.SharedInstance.CurrentPackManager != null)
            {
                stylePopupBG.SetStyle(ContentPackController.SharedInstance.CurrentPackManager.stylePopupBG);
            }
            else
            {
                stylePopupBG.SetStyle(GameController.SharedInstance.defaultStylePopupBG);
            }
        }
        else
        {
            ButtonClosePopup();
        }
    }
    
    public void ButtonClosePopup()
    {
        fadeAnimator.SetTrigger("Exit");
        popupAnimator.SetTrigger("Exit");
    }
}
