// Content packs: the premium screen, activating a pack, the pack shop and the pack
// decorations; and the rules they rest on (ownership, the seasonal items' experience and tokens,
// the decoration keys). Ownership comes only from the Steam stand-in's test setter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAVEDEX.Data;
using DRAVEDEX.Game.InventorySystem;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using DLC = ContentPackController.DLC;
using Status = ContentPackManager.ShopItem.Status;

public class PacksTests : IDisposable
{
    readonly List<string> logs = new List<string>();

    public PacksTests()
    {
        SteamAPI.ResetForTests();
        Application.logMessageReceived += Logged;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Logged;
        SteamAPI.ResetForTests();
    }

    void Logged(string text, string stack, LogType type) => logs.Add(text);

    static string NewDir() => Path.Combine(Path.GetTempPath(), "packs-" + Guid.NewGuid().ToString("N"));

    static void Start(string dir = null)
    {
        dir ??= NewDir();
        Directory.CreateDirectory(dir);
        Scene.Build(dir);
        Scene.Frames(2);
    }

    static ContentPackController Packs => ContentPackController.SharedInstance;
    static ContentPackManager Manager => Packs.CurrentPackManager;

    static void Own(DLC dlc) => SteamApps.SetDlcInstalledForTests(dlc == DLC.Premium ? Packs.premiumSteamAppID : ContentPackController.FindContentPack(dlc).steamAppID, true);

    static void Click(string path) => Scene.Command("press " + path + " Button.OnPointerClick");
    static string Popup() => Scene.Show(Scene.Find("Popups/PopupManager"));
    static void ClosePopup() => Click("Popups/PopupManager/Popup/Button2");
    static string Text(GameObject go, string path) => go.transform.Find(path).GetComponent<TMP_Text>().text;
    static GameObject Features(DLC dlc) => Scene.Find("Popups/POPUP_PackFeatures_" + dlc);
    static List<GameObject> Children(string path) => Scene.Find(path).transform.Cast<Transform>().Select(t => t.gameObject).ToList();

    const string Christmas = "Popups/POPUP_PackFeatures_Christmas/";
    const string Anchor = "Bakery/ScrollRect/content/DecorationAnchor_Window";
    const string Cookies = "Bakery/ScrollRect/content/Shelves/Shelf1/Slot1/SlotObject(Clone)";

    static void ActivateChristmas()
    {
        Own(DLC.Christmas);
        GameController.SharedInstance.OpenPackDLC(DLC.Christmas);
        Assert.Equal("ACTIVATE", Text(Features(DLC.Christmas), "AlreadyPurchased/ButtonActivate/Text"));
        Click(Christmas + "AlreadyPurchased/ButtonActivate");
    }

    static void ToBakery()
    {
        Scene.Command("press Controllers/MainStateController MainStateController.SetState bakery");
        Scene.Wait(0.2f);
    }

    /// <summary>Stocks 12 of ORDER's item ("hash:quantity"), waits for a customer, gives them ORDER and serves them.</summary>
    static void Serve(string order)
    {
        ToBakery();
        BakeryController bakery = BakeryController.SharedInstance;
        InventoryItem line = order == null ? null : new InventoryItem { itemHash = order.Split(':')[0], quantity = int.Parse(order.Split(':')[1]) };
        if (line != null) Inventory.Bakery.Add(line.item, 12);
        for (int i = 0; i < 500 && bakery.customersInQueue == 0; i++) Scene.Frames(1);
        if (line != null) bakery.customerLine.GetChild(0).GetComponent<Customer>().order = new List<InventoryItem> { line };
        Click("Bakery/ScrollRect/content/Counter/CashRegister");
    }

    // Job 1: the premium screen features the first pack and lists the others; a cell opens the
    // pack's features and buy view, whose Steam button opens the store overlay (or a popup for a
    // pack it cannot find); restore-purchase explains itself.
    [Fact]
    public void PremiumScreenFeaturesAPackAndItsCellOpensTheBuyView()
    {
        Start();
        Scene.Command("press Popups/POPUP_PremiumContent POPUP_PremiumContent.OpenPremiumContent");
        string screen = Scene.Show(Scene.Find("Popups/POPUP_PremiumContent"));
        Assert.Contains("FeaturedPremiumUpgrade <promo_christmas>", screen);
        Assert.Contains("PremiumUpgrade(Clone) <promo_halloween>\n      PremiumUpgrade(Clone) <promo_spring>", screen);
        Assert.DoesNotContain("Unlocked", screen);

        Click("Popups/POPUP_PremiumContent/FeaturedPremiumUpgrade");
        Assert.True(Features(DLC.Christmas).activeSelf && Scene.Find(Christmas + "NotOwned").activeSelf);
        Assert.False(Scene.Find(Christmas + "AlreadyPurchased").activeSelf);
        Assert.Equal(new[] { "Christmas Recipes", "Christmas Decorations", "Christmas Tokens" }, Children(Christmas + "smallContainer").Select(f => Text(f, "Title")));
        Assert.Equal(3, Children(Christmas + "largeContainer").Count);

        Click(Christmas + "NotOwned/IAP/SteamIAP");
        Assert.Contains("[Steam] Overlay opened the store page for app " + ContentPackController.FindContentPack(DLC.Christmas).steamAppID + " (k_EOverlayToStoreFlag_AddToCartAndShow)", logs);
        Assert.False(Scene.Find("Popups/PopupManager/Popup").activeSelf);
        GameController.SharedInstance.OpenPackDLC(DLC.Premium);
        Click("Popups/POPUP_PackFeatures_Premium/NotOwned/IAP/SteamIAP");
        Assert.Contains("Title \"Unable to Open Store Page\"", Popup());
        ClosePopup();

        Click("Popups/POPUP_PremiumContent/ButtonRestorePurchase");
        Assert.Contains("Title \"Unable Restore Purchase?\"", Popup());
    }

    // Job 1 (paid version): the in-season pack is featured, and owned packs show their marker.
    [Fact]
    public void PaidVersionFeaturesTheInSeasonPackAndMarksOwnedOnes()
    {
        Start();
        Own(DLC.Premium);
        Own(DLC.Halloween);
        Packs.contentPacks[0].seasonStart = Packs.contentPacks[0].seasonEnd = "13-01";   // Christmas never
        Packs.contentPacks[2].seasonStart = "01-01";    // Spring all year
        Packs.contentPacks[2].seasonEnd = "12-31";
        Scene.Command("press Popups/POPUP_PremiumContent POPUP_PremiumContent.OpenPremiumContent");
        string screen = Scene.Show(Scene.Find("Popups/POPUP_PremiumContent"));
        Assert.Contains("FeaturedPremiumUpgrade <promo_spring>", screen);
        Assert.Contains("PremiumUpgrade(Clone) <promo_christmas>\n      PremiumUpgrade(Clone) <promo_halloween>\n        Unlocked", screen);
    }

    // Job 2: an owned pack's features popup offers ACTIVATE, then DEACTIVATE; activating raises the
    // events, the cookbook offers the pack's book, the finance list puts pack recipes first, and a
    // seasonal batch gives half experience and tokens when baked and when sold.
    [Fact]
    public void ActivatingAnOwnedPackChangesTheBooksListsAndRewards()
    {
        Start();
        int activated = 0, deactivated = 0;
        Packs.OnPackActivated += () => activated++;
        Packs.OnPackDeactivated += () => deactivated++;
        ActivateChristmas();
        Assert.Equal((DLC.Christmas, "Christmas", 1), (Packs.ActivePack.product, Manager.PackName, activated));
        Assert.False(Features(DLC.Christmas).activeSelf);
        GameController.SharedInstance.OpenPackDLC(DLC.Christmas);
        Assert.Equal("DEACTIVATE", Text(Features(DLC.Christmas), "AlreadyPurchased/ButtonActivate/Text"));
        Click(Christmas + "ButtonClose");

        BakedItem gingerbread = Catalog.Get<BakedItem>("christmas_cookie_gingerbreadman");
        gingerbread.RecipeLevel = 1;
        Catalog.Get<BakedItem>("cookie_sugar").RecipeLevel = 1;
        Catalog.Get<Upgrade>("upgrade_class_business1").Unlock();
        GameObject book = Scene.Find("Popups/POPUP_CookBook");
        book.SetActive(true);
        POPUP_CookBook.ui_update_code++;
        Scene.Frames(1);
        Click("Popups/POPUP_CookBook/ButtonSwapBook");
        Scene.Wait(1.5f);
        Assert.Equal(new[] { gingerbread }, GameController.SharedInstance.cookBook.recipeList.unlockedRecipeList);
        book.SetActive(false);

        RecipeList.shouldUpdateRecipeList = true;
        Click("HUD/ButtonFinance");
        Assert.Equal(new[] { "Gingerbread Men", "Sugar Cookies" }, Children("Popups/POPUP_Finance/RecipeList/scrollRect/content")
            .Select(bar => bar.GetComponent<ItemFinanceBar>()?.titleText.text).Where(t => t != null));

        // Baked: half experience and the item's tokens.
        int xp = gingerbread.getExperience(), tokens = gingerbread.getBonusCurrencyCredits();
        POPUP_FromOvenToBakery fromOven = GameController.SharedInstance.fromOvenToBakery;
        fromOven.Init(gingerbread);
        Assert.Equal("+" + xp + " Experience\n+" + tokens + " Christmas Tokens", fromOven.experienceText.text);
        fromOven.ButtonMoveToBakery();
        Scene.Wait(2f);
        Assert.Equal((xp, tokens), (PlayerDataController.SharedInstance.playerLevel.experience, Manager.packCurrency.Amount));

        // Sold: the experience and tokens of 3 of the 12, plus the pack's tokens for a paid order.
        Serve("christmas_cookie_gingerbreadman:3");
        Click(Cookies);
        Click("Popups/OrderReceipt/CompleteOrder");
        Assert.Equal(xp + Mathf.RoundToInt(xp / 12f * 3), PlayerDataController.SharedInstance.playerLevel.experience);
        Assert.Equal(tokens + Mathf.RoundToInt(tokens / 12f * 3) + Manager.GetBonusCurrency(), Manager.packCurrency.Amount);

        GameController.SharedInstance.OpenPackDLC(DLC.Christmas);
        Click(Christmas + "AlreadyPurchased/ButtonActivate");
        Assert.Equal((null, null, 1), (Packs.ActivePack, Manager, deactivated));
        Assert.Equal(xp, Mathf.RoundToInt(gingerbread.getExperience() * 0.5f));
    }

    // Job 3: the pack shop buys, activates and deactivates items with tokens, and unlocks recipes
    // until MAX LEVEL.
    [Fact]
    public void PackShopBuysTogglesItemsAndUnlocksRecipesUntilMaxLevel()
    {
        Start();
        ActivateChristmas();
        GameController.SharedInstance.OpenPackDLC(DLC.Christmas);
        Click(Christmas + "AlreadyPurchased/ButtonShop");
        POPUP_ContentPackShop shop = Scene.Find("Popups/POPUP_ContentPackShop").GetComponent<POPUP_ContentPackShop>();
        List<ContentPackManager.ShopItem> items = Manager.ShopItems;
        string Row(int i) => "Popups/POPUP_ContentPackShop/shopItemScrollRect/content/ContentPackShopItem(Clone)#" + (i + 1);
        Assert.Equal(4, Children("Popups/POPUP_ContentPackShop/shopItemScrollRect/content").Count);
        void Buy(int i, string popup)
        {
            Click(Row(i) + "/ButtonPurchase");
            Assert.Contains(popup, Popup());
            ClosePopup();
        }

        Buy(0, "\"You don't have enough tokens.\"");
        Manager.AddCurrency(500);
        Buy(0, "Title \"Buy Christmas Tree?\"\n    Text \"Purchase this item for \\n<size=120%><b>120 Christmas Tokens?\"");
        Assert.Equal((380, Status.Activated), (Manager.packCurrency.Amount, items[0].CurrentStatus));
        Buy(1, "You need to unlock these first:\\n\\n* Bakery Expansion 1");
        Catalog.Get<Upgrade>("upgrade_bakeryexpansion1").Unlock();
        Buy(1, "Buy Deluxe Christmas Tree?");
        Assert.Equal(80, Manager.packCurrency.Amount);
        Assert.Equal(new[] { Status.Deactivated, Status.Activated, Status.Available }, items.Take(3).Select(i => i.CurrentStatus));

        shop.ButtonPress_Purchase(items[0]);
        Assert.Contains("\"Item already unlocked!\"", Popup());
        ClosePopup();
        Click(Row(0) + "/ButtonActivate");
        Assert.Equal(new[] { Status.Activated, Status.Deactivated }, items.Take(2).Select(i => i.CurrentStatus));
        Click(Row(0) + "/ButtonDeactivate");
        Assert.Equal(Status.Deactivated, items[0].CurrentStatus);

        // Recipes cost XPtoLevelUp tokens, 40 more for each level, up to MAX LEVEL (3 recipes x 3 stars).
        Manager.AddCurrency(40 * 45 - 80);
        for (int level = 0; level < 9; level++)
        {
            Assert.Equal((level, 40 * (level + 1)), (Manager.CurrentLevel, Manager.XPtoLevelUp));
            shop.gameObject.SetActive(true);
            Assert.Equal("UNLOCK RECIPE", shop.unlockRecipeTitleText.text);
            Click("Popups/POPUP_ContentPackShop/ButtonUnlockRecipe");
            ClosePopup();
            Assert.False(shop.gameObject.activeSelf);
        }
        shop.gameObject.SetActive(true);
        Assert.Equal((0, 9, "MAX LEVEL", false), (Manager.packCurrency.Amount, Manager.MaxLevel, shop.unlockRecipeTitleText.text, shop.btnUnlockRecipe.interactable));
    }

    // Job 4: the pack's decorations on the bakery anchor: hold to unlock a group, tap to cycle its
    // options, no taps while serving; deactivating clears the anchor; a new start keeps the choices.
    [Fact]
    public void PackDecorationsUnlockByHoldingCycleByTappingAndClearOnDeactivation()
    {
        string dir = NewDir();
        Start(dir);
        ActivateChristmas();
        ToBakery();
        List<GameObject> built = Children(Anchor);
        Assert.Equal(new[] { "Lights", "DecorationLocationButton(Clone)", "Wreath", "DecorationLocationButton(Clone)" }, built.Select(g => g.name));
        Assert.False(built[0].activeSelf || built[2].activeSelf);
        Assert.Equal("decor_location_christmas", built[1].transform.Find("icon").GetComponent<Image>().sprite.name);

        void Hold(float seconds)
        {
            GameObject button = Scene.Find(Anchor + "/DecorationLocationButton(Clone)");
            Scene.Press(button, "DecorationLocationButton.OnPointerDown", null);
            Scene.Wait(seconds);
            if (button != null) Scene.Press(button, "DecorationLocationButton.OnPointerUp", null);
        }
        Hold(0.5f);
        Assert.False(built[0].activeSelf);
        Hold(0.8f);
        Assert.True(built[0].activeSelf && built[1] == null);
        Assert.Single(Children(Anchor), g => g.name == "DecorCycleFeatureNotice(Clone)");
        Scene.Wait(2.5f);
        Hold(0.8f);
        Assert.True(built[2].activeSelf);
        Assert.Equal(new[] { "Lights", "Wreath" }, Children(Anchor).Select(g => g.name));

        Click(Anchor + "/Lights/window_lights_red");
        Assert.False(Scene.Find(Anchor + "/Lights/window_lights_red").activeSelf);
        Assert.True(Scene.Find(Anchor + "/Lights/window_lights_gold").activeSelf);
        Assert.Equal(1, DataController.GetInt("Decorchristmas_lightsIndex", 0, true));

        Image red = Scene.Find(Anchor + "/Lights/window_lights_red").GetComponent<Image>();
        Catalog.Get<BakedItem>("cookie_sugar").RecipeLevel = 1;
        Serve(null);   // nothing in stock: the order closes by itself
        Assert.False(red.raycastTarget);
        Scene.Wait(4f);
        Assert.True(red.raycastTarget);

        Packs.DeactivateActive();
        Scene.Frames(1);
        Assert.Empty(Children(Anchor));

        Packs.Activate(DLC.Christmas);
        Start(dir);
        ToBakery();
        Assert.Equal(DLC.Christmas, Packs.ActivePack.product);
        Assert.Equal(new[] { "Lights", "Wreath" }, Children(Anchor).Select(g => g.name));
        Assert.True(Scene.Find(Anchor + "/Lights/window_lights_gold").activeSelf);
    }

    // Rule: a pack is owned only on the Steam stand-in's say-so; Activate refuses a pack not owned,
    // and a saved pack no longer owned is not restored.
    [Theory]
    [InlineData(DLC.Premium)]
    [InlineData(DLC.Christmas)]
    [InlineData(DLC.Halloween)]
    [InlineData(DLC.Spring)]
    public void OwnershipComesOnlyFromSteamAndActivateRefusesPacksNotOwned(DLC dlc)
    {
        string dir = NewDir();
        Start(dir);
        int activated = 0;
        Packs.OnPackActivated += () => activated++;
        Packs.Activate(dlc);
        Assert.Equal((false, false, null, null, 0), (ContentPackController.IsUnlockedDLC(dlc), GameController.PAID_VERSION_MODE, Packs.ActivePack, Manager, activated));

        Own(dlc);
        Packs.Activate(dlc);
        Assert.Equal((true, dlc == DLC.Premium, dlc == DLC.Premium ? 0 : 1), (ContentPackController.IsUnlockedDLC(dlc), GameController.PAID_VERSION_MODE, activated));

        // The saved pack is restored at start only while it is owned.
        Start(dir);
        Assert.Equal(dlc == DLC.Premium ? DLC.None : dlc, Packs.ActivePack?.product ?? DLC.None);
        SteamAPI.ResetForTests();
        Start(dir);
        Assert.Null(Packs.ActivePack);
    }

    // Rule: seasonal items give half experience and tokens (50/100/150 by stars + ingredient cost +
    // whole minutes of bake time) only while their own pack is active.
    [Theory]
    [InlineData("christmas_cookie_gingerbreadman", DLC.Christmas, DLC.Halloween)]
    [InlineData("halloween_muffin_pumpkin", DLC.Halloween, DLC.Spring)]
    [InlineData("spring_donut_carrotcake", DLC.Spring, DLC.Christmas)]
    public void SeasonalItemsGiveHalfExperienceAndTokensOnlyWithTheirPackActive(string hash, DLC own, DLC other)
    {
        Start();
        BakedItem item = Catalog.Get<BakedItem>(hash);
        int xp = item.getExperience();
        Assert.Equal((true, 0), (item.IsContentPackItem, item.getBonusCurrencyCredits()));
        Own(other);
        Packs.Activate(other);
        Assert.Equal((xp, 0), (item.getExperience(), item.getBonusCurrencyCredits()));

        Own(own);
        Packs.Activate(own);
        Assert.Equal(Mathf.RoundToInt(xp * 0.5f), item.getExperience());
        float rest = item.getIngredientCost().getMoneyValue() + item.bakeTime / 60;
        foreach ((int stars, int bonus) in new[] { (0, 50), (1, 50), (2, 100), (3, 150) })
        {
            item.RecipeLevel = stars;
            Assert.Equal(Mathf.RoundToInt(bonus + rest), item.getBonusCurrencyCredits());
        }
    }

    // Rule: a decoration group keeps its lock under "Decor<gid>Unlocked" (locked by default) and its
    // option under "Decor<gid>Index", the default option leaving no key; a group without gid is
    // always unlocked at option 0; a reset locks all and forgets the options.
    [Fact]
    public void DecorationGroupsKeepLockAndOptionUnderTheirGidKeys()
    {
        Start();
        var group = new DecorationData.DecorationGroupData { name = "Lights", gid = "test_lights" };
        Assert.False(group.IsUnlocked);
        group.IsUnlocked = true;
        group.GroupOptionIndex = 2;
        Assert.Equal((true, 2), (DataController.GetBool("Decortest_lightsUnlocked", true), DataController.GetInt("Decortest_lightsIndex", 0, true)));
        group.GroupOptionIndex = 0;
        Assert.Equal(-1, DataController.GetInt("Decortest_lightsIndex", -1, true));

        var noGid = new DecorationData.DecorationGroupData { name = "Loose", IsUnlocked = false, GroupOptionIndex = 3 };
        Assert.Equal((true, 0), (noGid.IsUnlocked, noGid.GroupOptionIndex));

        group.GroupOptionIndex = 1;
        DecorationData data = ScriptableObject.CreateInstance<DecorationData>();
        data.decorationData = new List<DecorationData.DecorationAnchorData> { new DecorationData.DecorationAnchorData { decorationGroupData = new List<DecorationData.DecorationGroupData> { group } } };
        data.ResetDecorationLockedStatuses();
        Assert.Equal((false, 0), (group.IsUnlocked, group.GroupOptionIndex));
    }
}
