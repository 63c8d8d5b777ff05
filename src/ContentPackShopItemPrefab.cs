using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One row of the content pack shop: the item, its cost and status, and the button that fits the
/// status (buy, activate or deactivate), each handing the item to the shop.
/// </summary>
public class ContentPackShopItemPrefab : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI categoryText;
    public Image currencyIcon;
    public TextMeshProUGUI costText;
    public TextMeshProUGUI statusText;

    public GameObject buttonPurchase;
    public GameObject buttonActivate;
    public GameObject buttonDeactivate;

    private ContentPackManager.ShopItem shopItem;
    private POPUP_ContentPackShop shop;

    public void Init(ContentPackManager.ShopItem shopItem, POPUP_ContentPackShop shop)
    {
        this.shopItem = shopItem;
        this.shop = shop;

        ContentPackManager.ShopItem.Status status = shopItem.CurrentStatus;
        bool available = status == ContentPackManager.ShopItem.Status.Available;

        // Until bought, an item with a locked icon shows that icon and its category instead.
        icon.sprite = (available && shopItem.itemLockedIcon != null) ? shopItem.itemLockedIcon : shopItem.icon;
        itemNameText.text = (available && shopItem.itemLockedIcon != null) ? shopItem.categoryName : shopItem.itemName;
        categoryText.text = shopItem.categoryName;
        currencyIcon.sprite = ContentPackController.SharedInstance.CurrentPackManager.packCurrency.currencyIcon;
        costText.text = shopItem.cost.ToString("N0");
        currencyIcon.gameObject.SetActive(available);
        costText.gameObject.SetActive(available);
        statusText.text = available ? "" : status == ContentPackManager.ShopItem.Status.Activated ? "ACTIVE" : "OWNED";

        buttonPurchase.SetActive(available);
        buttonActivate.SetActive(status == ContentPackManager.ShopItem.Status.Deactivated);
        buttonDeactivate.SetActive(status == ContentPackManager.ShopItem.Status.Activated);
    }

    // Called by Buttons
    public void ButtonPressPurchase()
    {
        shop.ButtonPress_Purchase(shopItem);
    }

    public void ButtonPressActivate()
    {
        shop.ButtonPress_Activate(shopItem);
    }

    public void ButtonPressDeactivate()
    {
        shop.ButtonPress_Deactivate(shopItem);
    }
}
