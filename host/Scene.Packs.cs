// The content packs' part of the scene: the pack controller, the premium screen with its pack cells,
// one features popup per pack, the pack shop, the decoration anchor in the bakery and the
// decoration prefabs.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// Sets up the pack controller first, then the decorations, the premium screen and the pack
    /// shop, and last the features popups. The popups come last because each one needs the shop and
    /// the shared feature prefabs. The promo sprite and the animator controller are new objects
    /// with only a name set.
    /// </summary>
    static partial void BuildPacks()
    {
        ContentPackController packs = Add<ContentPackController>(Controllers, "ContentPackController");
        packs.premiumPromoGraphic = new Sprite { name = "promo_premium" };
        packs.decorationAnimatorController = new RuntimeAnimatorController { name = "DecorationGroup" };

        // Decoration prefabs: the hold-to-unlock location button and the cycle notice.
        DecorationLocationButton location = Prefab<DecorationLocationButton>("DecorationLocationButton");
        location.gameObject.AddComponent<Animator>();
        packs.objPrefabDecorationLocationButton = location.gameObject;
        packs.prefabDecorCycleFeatureNotify = Prefab<DecorCycleFeatureNotice>("DecorCycleFeatureNotice").gameObject;
        // The anchor sits under the bakery's scrolled content with the anchorID "window".
        Add<DecorationAnchor>(Bakery, "ScrollRect/content/DecorationAnchor_Window").anchorID = "window";

        // The premium screen: a featured pack cell and a list of the others.
        POPUP_PremiumContent premium = Add<POPUP_PremiumContent>(Popups, "POPUP_PremiumContent");
        premium.gameObject.SetActive(false);
        // The list cell is built under Prefabs and used as a template. The featured cell is a live
        // child of the premium screen.
        premium.objPrefabPremiumUpgrade = PremiumCell(Prefabs, "PremiumUpgrade").gameObject;
        premium.featuredPremiumUpgrade = PremiumCell(premium.gameObject, "FeaturedPremiumUpgrade");
        Button(premium.gameObject, "ButtonRestorePurchase", premium.RestorePurchasePopup);
        Button(premium.gameObject, "ButtonClose", () => premium.gameObject.SetActive(false));

        // The pack shop, opened from an owned pack's features popup.
        POPUP_ContentPackShop shop = Add<POPUP_ContentPackShop>(Popups, "POPUP_ContentPackShop");
        shop.gameObject.SetActive(false);
        shop.stylePopupBG = Add<Style_PopupBG>(shop.gameObject, "StylePopupBG");
        shop.exitButton = Button(shop.gameObject, "ButtonExit", () => shop.gameObject.SetActive(false));
        shop.btnUnlockRecipe = Button(shop.gameObject, "ButtonUnlockRecipe", shop.ButtonPress_UnlockRecipe);
        shop.currencyBG_CanAfford = new Sprite { name = "currency_bg_green" };
        shop.currencyBG_CannotAfford = new Sprite { name = "currency_bg_red" };
        ContentPackShopItemPrefab shopItem = Prefab<ContentPackShopItemPrefab>("ContentPackShopItem");
        shopItem.buttonPurchase = PersistentButton(shopItem.gameObject, "ButtonPurchase", shopItem.ButtonPressPurchase);
        shopItem.buttonActivate = PersistentButton(shopItem.gameObject, "ButtonActivate", shopItem.ButtonPressActivate);
        shopItem.buttonDeactivate = PersistentButton(shopItem.gameObject, "ButtonDeactivate", shopItem.ButtonPressDeactivate);
        shop.prefabContentPackShopItem = shopItem.gameObject;

        // One features popup per pack: the features small and large, the buy view and the owned view.
        GameObject small = FeaturePrefab("PackFeatureSmall"), large = FeaturePrefab("PackFeatureLarge");
        // Each popup gets three features, in the order given here.
        Feature(ContentPackController.DLC.Premium, shop, small, large, "Shorter Baking", "More Recipes", "Premium Decor");
        Feature(ContentPackController.DLC.Christmas, shop, small, large, "Christmas Recipes", "Christmas Decorations", "Christmas Tokens");
        Feature(ContentPackController.DLC.Halloween, shop, small, large, "Halloween Recipes", "Halloween Decorations", "Halloween Tokens");
        Feature(ContentPackController.DLC.Spring, shop, small, large, "Spring Recipes", "Spring Decorations", "Spring Tokens");
    }

    /// <summary>
    /// Add and PersistentButton use the same parent and path. This puts the button on the cell's
    /// own object, so the cell's image is the button's Image.
    /// </summary>
    static PremiumUpgrade PremiumCell(GameObject parent, string name)
    {
        PremiumUpgrade cell = Add<PremiumUpgrade>(parent, name);
        cell.image = PersistentButton(parent, name, cell.ButtonPress).GetComponent<Image>();
        cell.objUnlocked = Obj(cell.gameObject, "Unlocked");
        return cell;
    }

    /// <summary>
    /// Creates the button with no action, then attaches the action with AddPersistentListener.
    /// Returns the button's GameObject, not the Button.
    /// </summary>
    static GameObject PersistentButton(GameObject parent, string path, UnityEngine.Events.UnityAction action)
    {
        Button button = Button(parent, path, null);
        button.onClick.AddPersistentListener(action);
        return button.gameObject;
    }

    /// <summary>
    /// Gives the prefab an Icon, a Title and a Desc child. PrefabPackFeature holds references to
    /// all three.
    /// </summary>
    static GameObject FeaturePrefab(string name)
    {
        PrefabPackFeature feature = Prefab<PrefabPackFeature>(name);
        feature.icon = Add<Image>(feature.gameObject, "Icon");
        feature.titleText = Add<TextMeshProUGUI>(feature.gameObject, "Title");
        feature.descText = Add<TextMeshProUGUI>(feature.gameObject, "Desc");
        return feature.gameObject;
    }

    /// <summary>
    /// Builds the inactive popup named "POPUP_PackFeatures_" plus the pack. Each title becomes one
    /// feature. For example, "More Recipes" with Premium gets the desc "More Recipes with the
    /// Premium pack." and an icon sprite named "feature_more_recipes": lower case, with spaces
    /// turned into underscores.
    /// </summary>
    static void Feature(ContentPackController.DLC dlc, POPUP_ContentPackShop shop, GameObject small, GameObject large, params string[] titles)
    {
        PremiumPackFeatures popup = Add<PremiumPackFeatures>(Popups, "POPUP_PackFeatures_" + dlc);
        popup.gameObject.SetActive(false);
        popup.dlc = dlc;
        popup.packFeatures = new List<PremiumPackFeatures.PackFeature>();
        foreach (string title in titles)
            popup.packFeatures.Add(new PremiumPackFeatures.PackFeature { title = title, desc = title + " with the " + dlc + " pack.", icon = new Sprite { name = "feature_" + title.ToLower().Replace(' ', '_') } });
        popup.prefabFeatureSmall = small;
        popup.prefabFeatureLarge = large;
        popup.closeButton = Button(popup.gameObject, "ButtonClose", () => popup.gameObject.SetActive(false));
        popup.spriteButtonGreen = new Sprite { name = "button_green" };
        popup.spriteButtonRed = new Sprite { name = "button_red" };

        // Not owned: the store buttons.
        IAP_ButtonController iap = Add<IAP_ButtonController>(popup.objNotOwned = Obj(popup.gameObject, "NotOwned"), "IAP");
        iap.dlc = dlc;
        iap.objUnityIAP = Obj(iap.gameObject, "UnityIAP");
        // Only the second store entry is a button, and it calls ButtonPressSteam. The UnityIAP
        // entry is a plain object.
        iap.objSteamIAP = Button(iap.gameObject, "SteamIAP", iap.ButtonPressSteam).gameObject;

        // Owned: activate/deactivate (the premium content has nothing to activate) and the pack shop.
        popup.objAlreadyPurchased = Obj(popup.gameObject, "AlreadyPurchased");
        popup.buttonActivate = Button(popup.objAlreadyPurchased, "ButtonActivate", popup.ButtonPressActivateToggle);
        popup.activateText = Add<TextMeshProUGUI>(popup.buttonActivate.gameObject, "Text");
        // The Premium popup hides its activate button and gets no shop button. The other three
        // packs each get a shop button that opens the same pack shop.
        if (dlc == ContentPackController.DLC.Premium)
            popup.buttonActivate.gameObject.SetActive(false);
        else
            Button(popup.objAlreadyPurchased, "ButtonShop", () => shop.gameObject.SetActive(true));
    }
}
