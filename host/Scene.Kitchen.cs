// The kitchen's part of the scene: the oven rows (rows 2-4 shown by the kitchen expansions), the
// window, the cookbook with its recipe list, category tabs and ingredient bars, the ingredient
// shop, the currently-baking and from-oven-to-bakery popups, the ovens-ready count on the bakery's
// kitchen button and the lemon tree outside.
using DRAVEDEX.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    static partial void BuildKitchen()
    {
        KitchenController kitchen = Add<KitchenController>(Controllers, "KitchenController");
        GameObject content = Obj(Kitchen, "ScrollRect/content");
        Add<KitchenWindow>(content, "KitchenWindow");

        // Each oven sits two levels below its row, whose active state is what locks it.
        kitchen.ovens = new Oven[4];
        kitchen.expansionRows = new GameObject[3];
        kitchen.expansionUpgrades = new Upgrade[3];
        for (int i = 0; i < kitchen.ovens.Length; i++)
        {
            GameObject row = Obj(content, "OvenRow" + (i + 1));
            Button door = Button(row, "Counter/Oven", null);
            door.gameObject.AddComponent<Animator>();
            Oven oven = kitchen.ovens[i] = door.gameObject.AddComponent<Oven>();
            oven.ovenID = i + 1;
            door.onClick.AddListener(oven.SelectOven);
            // The door is disabled while baking; the timer bubble opens the currently-baking popup.
            Button bubble = Button(door.gameObject, "UIBubble", oven.SelectOven);
            oven.UIBubble = bubble.gameObject.AddComponent<Animator>();
            oven.uiBubbleIcon = Add<Image>(bubble.gameObject, "Icon");
            oven.uiBubbleText = Add<TextMeshProUGUI>(bubble.gameObject, "Text");
            if (i == 0) continue;
            row.SetActive(false);
            kitchen.expansionRows[i - 1] = row;
            kitchen.expansionUpgrades[i - 1] = Catalog.Get<Upgrade>("upgrade_kitchenexpansion" + i);
        }

        // Cookbook: recipe list (cookbook mode), category tabs, the selected recipe's ingredient bars.
        POPUP_CookBook book = Popup<POPUP_CookBook>("POPUP_CookBook", false);
        book.stylePopupBG = book.gameObject.AddComponent<Style_PopupBG>();
        Button(book.gameObject, "ButtonClose", book.ButtonClosePopup);
        book.buttonReadyToBake = Button(book.gameObject, "ButtonBake", book.ButtonBakeSelected).gameObject;
        book.objButtonSwapBook = Button(book.gameObject, "ButtonSwapBook", book.ButtonSwapCookbook).gameObject;
        book.buttonReadyToBake.SetActive(false);   // both shown by the cookbook when it has reason to
        book.objButtonSwapBook.SetActive(false);
        book.guideIngredients = Add<GuideIndicator>(book.gameObject, "GuideIngredients");
        book.guideIngredients.hashName = "ingredients";
        IngredientBar ingredientBar = Prefab<IngredientBar>("IngredientBar");
        ingredientBar.gameObject.AddComponent<Button>().onClick.AddPersistentListener(ingredientBar.ButtonPress);
        book.prefabIngredientBar = ingredientBar.gameObject;

        RecipeList list = book.recipeList = Add<RecipeList>(book.gameObject, "RecipeList");
        list.isCookbook = true;
        RecipeBar recipeBar = Prefab<RecipeBar>("RecipeBar");
        recipeBar.gameObject.AddComponent<Button>().onClick.AddPersistentListener(recipeBar.ButtonPress);
        list.prefabRecipeBar = recipeBar.gameObject;
        list.prefabRecipeBarGhost = Prefab<Image>("RecipeBarGhost").gameObject;

        TabControllerBakedItemCategories tabs = book.tabController = Add<TabControllerBakedItemCategories>(book.gameObject, "Tabs");
        BakedItem.Categories[] categories = { BakedItem.Categories.Cake, BakedItem.Categories.Cookie, BakedItem.Categories.Muffin,
            BakedItem.Categories.Cupcake, BakedItem.Categories.Donut, BakedItem.Categories.Bread, BakedItem.Categories.Pies, BakedItem.Categories.Specialty };
        tabs.tabConnections = new TabConnectionBakedItemCategories[categories.Length];
        for (int i = 0; i < categories.Length; i++)
        {
            Button tabButton = Button(tabs.gameObject, categories[i].ToString(), null);
            tabButton.gameObject.AddComponent<Animator>();
            TabButton tab = tabButton.gameObject.AddComponent<TabButton>();
            // A tab being selected plays its select animation, whose event calls ButtonSound (which
            // tells the controller); there are no clip events here, so the click does it.
            tabButton.onClick.AddListener(() => { tab.ButtonPress(); if (tab.isSelected) tab.ButtonSound(); });
            tabs.tabConnections[i] = new TabConnectionBakedItemCategories { tabButton = tab, category = categories[i] };
        }

        // Ingredient shop: three tiers, gold and platinum behind their membership.
        POPUP_IngredientShop shop = Popup<POPUP_IngredientShop>("POPUP_IngredientShop", true);
        Button(shop.gameObject, "ButtonClose", shop.ButtonClosePopup);
        Button(shop.gameObject, "ButtonRegularBuy", shop.ButtonRegularBuy);
        shop.objBtnGoldBuy = Button(shop.gameObject, "ButtonGoldBuy", shop.ButtonGoldBuy).gameObject;
        shop.objBtnGoldNoMember = Button(shop.gameObject, "ButtonGoldNoMember", shop.ButtonNoGold).gameObject;
        shop.objBtnPlatinumBuy = Button(shop.gameObject, "ButtonPlatinumBuy", shop.ButtonPlatinumBuy).gameObject;
        shop.objBtnPlatinumNoMember = Button(shop.gameObject, "ButtonPlatinumNoMember", shop.ButtonNoPlatinum).gameObject;

        POPUP_CurrentlyBaking baking = Popup<POPUP_CurrentlyBaking>("POPUP_CurrentlyBaking", true);
        baking.stylePopupBG = baking.gameObject.AddComponent<Style_PopupBG>();
        Button(baking.gameObject, "ButtonClose", baking.ButtonClosePopup);
        Button(baking.gameObject, "ButtonTrash", baking.ButtonTrashBatch);

        POPUP_FromOvenToBakery toBakery = Popup<POPUP_FromOvenToBakery>("POPUP_FromOvenToBakery", true);
        toBakery.stylePopupBG = toBakery.gameObject.AddComponent<Style_PopupBG>();
        Button(toBakery.gameObject, "ButtonClose", toBakery.ButtonClosePopup);
        Button(toBakery.gameObject, "ButtonMoveToBakery", toBakery.ButtonMoveToBakery);

        // Ovens ready, counted on the bakery's button to the kitchen.
        UI_OvenStatusIndicator status = Add<UI_OvenStatusIndicator>(Bakery, "ButtonKitchen/OvenStatus");
        status.objNotify = Obj(status.gameObject, "Notify");
        status.notifyText = Add<TextMeshProUGUI>(status.objNotify, "Count");

        Button tree = Button(Outside, "ScrollRect/content/TreeLemon", null);
        tree.onClick.AddListener(tree.gameObject.AddComponent<TreeLemon>().CollectLemons);
    }
}
