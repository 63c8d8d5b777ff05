// The bakery front: serving a customer, cancelling, an order with nothing in stock, the tip
// jar, the shelves, an item and its price, the open/closed sign; and the rules they rest on (receipt
// readiness and totals, refund on cancel, experience by price level, snack sell prices).
using System;
using System.IO;
using System.Linq;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BakeryTests : IDisposable
{
    const string Content = "Bakery/ScrollRect/content/";
    const string Shelves = Content + "Shelves/";
    const string Cookies = Shelves + "Shelf1/Slot1/SlotObject(Clone)";
    const string Customer1 = Content + "Customers/Customer(Clone)";
    const string Register = Content + "Counter/CashRegister";
    const string Receipt = "Popups/OrderReceipt/";
    const string Complete = "Popups/OrderCompletePopup/";
    const string Jar = Content + "TipJar";
    const string Badge = "Outside/ScrollRect/content/Door/CustomersInQueue/Notify";

    public BakeryTests() => SteamAPI.ResetForTests();

    public void Dispose() => SteamAPI.ResetForTests();

    static void Start(string dir = null)
    {
        dir ??= Path.Combine(Path.GetTempPath(), "bakery-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Scene.Build(dir);
        Scene.Frames(2);
    }

    static BakeryController Bakery => BakeryController.SharedInstance;
    static Achievements Stats => Achievements.Instance;
    static float Cash => PlayerDataController.SharedInstance.playerMoney.getMoneyValue();
    static float TipJarTotal => PlayerDataController.SharedInstance.tipJar.getMoneyValue();
    static void Click(string path) => Scene.Command("press " + path + " Button.OnPointerClick");
    static bool Shown(string path) => Scene.Find(path).activeInHierarchy;
    static string Sprite(string path) => Scene.Find(path).GetComponent<Image>().sprite.name;

    static string Text(string path)
    {
        GameObject go = Scene.Find(path);
        return go.GetComponent<Text>()?.text ?? go.GetComponent<TMP_Text>().text;
    }

    static BakedItem Unlock(string hash)
    {
        BakedItem item = Catalog.Get<BakedItem>(hash);
        item.RecipeLevel = 1;
        return item;
    }

    static void UnlockUpgrade(CatalogKey key) => Catalog.Get<Upgrade>(key).Unlock();

    /// <summary>Adds "hash:quantity,..." to the bakery (baked goods) or the snacks.</summary>
    static void Stock(string spec)
    {
        foreach (InventoryItem ii in Order(spec))
            (ii.item is SnackItem ? Inventory.Snacks : Inventory.Bakery).Add(ii.item, ii.quantity);
        Scene.Wait(0.1f);
    }

    static System.Collections.Generic.List<InventoryItem> Order(string spec) => spec.Split(',')
        .Select(line => line.Split(':')).Select(p => new InventoryItem { itemHash = p[0], quantity = int.Parse(p[1]) }).ToList();

    static void ToBakery()
    {
        Scene.Command("press Controllers/MainStateController MainStateController.SetState bakery");
        Scene.Wait(0.2f);
    }

    /// <summary>Runs until the next customer comes in (a few tens of seconds); gives them ORDER.</summary>
    static Customer Arrive(string order = null)
    {
        int before = Bakery.customersInQueue;
        for (int i = 0; i < 500 && Bakery.customersInQueue == before; i++) Scene.Frames(1);
        Assert.Equal(before + 1, Bakery.customersInQueue);
        Customer customer = Bakery.customerLine.GetChild(Bakery.customerLine.childCount - 1).GetComponent<Customer>();
        if (order != null) customer.order = Order(order);
        return customer;
    }

    static void Serve(string order)
    {
        Arrive(order);
        Click(Register);
    }

    static void Icon(string path, bool check, bool cross)
    {
        Assert.Equal(check, Shown(path + "/Check"));
        Assert.Equal(cross, Shown(path + "/Cross"));
    }

    // Job 1: a customer arrives (badge on the door), their order shows what is ready, the receipt
    // lists lines and prices, a snack is collected from the stock bought at the fridge, taking the
    // shelf item makes the order ready, and completing pays money, experience, pack tokens and stats.
    [Fact]
    public void ServingACustomerPaysTheOrderAndTheCustomerLeaves()
    {
        Start();
        BakedItem cookie = Unlock("cookie_sugar");
        Unlock("cake_chocolate");
        UnlockUpgrade(CatalogKey.upgrade_class_business1);
        UnlockUpgrade(CatalogKey.upgrade_snackfridge);
        SteamApps.SetDlcInstalledForTests(ContentPackController.FindContentPack(ContentPackController.DLC.Christmas).steamAppID, true);
        ContentPackController.SharedInstance.Activate(ContentPackController.DLC.Christmas);
        Scene.Frames(2);
        int tokens = ContentPackController.SharedInstance.CurrentPackManager.packCurrency.Amount;
        Stock("cookie_sugar:12");
        string name = Arrive("cookie_sugar:3,cake_chocolate:1,water:2").customerName;
        Scene.Wait(1.1f);
        Assert.Equal("1", Text(Badge + "/Count"));

        ToBakery();
        Click(Shelves + "Fridge/Slot1/PlaceItemButton(Clone)");   // a stack of water for $6
        Scene.Wait(0.1f);
        Assert.Equal(94f, Cash, 2);
        Assert.Equal(12, Inventory.Snacks.Count("water"));
        Assert.Equal("water", Sprite(Shelves + "Fridge/Slot1/SlotObject(Clone)"));

        Click(Customer1);
        Assert.Equal(name, Text("Popups/OrderPopup/customerName"));
        Icon("Popups/OrderPopup/ReceiptIcon1", true, false);
        Icon("Popups/OrderPopup/ReceiptIcon2", false, true);
        Icon("Popups/OrderPopup/ReceiptIcon3", true, false);
        Assert.Equal("3x", Text("Popups/OrderPopup/quantityText1"));

        bool? serving = null;
        Bakery.OnServingCustomerStatusChange += s => serving = s;
        Click(Register);
        Assert.True(serving);
        Assert.Equal("3x SUGAR COOKIES\\n1x CHOCOLATE CAKE\\n2x WATER\\n", Text(Receipt + "orderText").Replace("\n", "\\n"));
        Assert.Equal("$0.45\n$0.50\n$1.20\n", Text(Receipt + "pricesText"));
        Assert.Equal("$1.65", Text(Receipt + "totalPriceText"));      // lines in stock count already
        Assert.Equal(10, Inventory.Snacks.Count("water"));
        Icon(Receipt + "ReceiptIcon3", true, false);
        Assert.False(Shown(Receipt + "CompleteOrder"));
        Assert.True(Shown(Cookies + "/OrderIndicator"));

        Click(Cookies);
        Assert.Equal(9, Inventory.Bakery.Count("cookie_sugar"));
        Icon(Receipt + "ReceiptIcon1", true, false);
        Icon(Receipt + "ReceiptIcon2", false, true);
        Assert.Equal("$1.65", Text(Receipt + "totalPriceText"));
        Assert.Equal("$1.65", Text(Register + "/Display"));
        Assert.True(Shown(Receipt + "CompleteOrder"));

        Click(Receipt + "CompleteOrder");
        Assert.Equal(95.65f, Cash, 2);
        Assert.Equal(Mathf.RoundToInt(cookie.getExperience() / 12f * 3), PlayerDataController.SharedInstance.playerLevel.experience);
        Assert.Equal(tokens + 5, ContentPackController.SharedInstance.CurrentPackManager.packCurrency.Amount);
        Assert.Equal((3, 2, 1, 1.65f), (Stats.numberOfCookiesSold, Stats.numberOfSnacksSold, Stats.numberOfCustomersServed, Stats.totalAmountOfEarnings));
        Assert.Equal(name, Text(Complete + "customerName"));
        Assert.Contains(Text(Complete + "customerDialogue"), Bakery.getCustomerDialogueOptions());
        Assert.Equal(0, Bakery.customersInQueue);

        Scene.Wait(3.5f);
        Assert.False(Shown("Popups/OrderReceipt") || Shown("Popups/OrderCompletePopup"));
        Assert.False(serving);
        Assert.Equal(0, Bakery.customerLine.childCount);
        Scene.Command("press Controllers/MainStateController MainStateController.SetState outside");
        Scene.Wait(1.1f);
        Assert.False(Shown(Badge));
    }

    // Job 2: CANCEL asks first; YES gives the collected items back and closes the receipt; the same
    // customer can be served again.
    [Fact]
    public void CancellingAnOrderReturnsTheItemsAndTheCustomerCanBeServedAgain()
    {
        Start();
        Unlock("cookie_sugar");
        UnlockUpgrade(CatalogKey.upgrade_snackfridge);
        Stock("cookie_sugar:12,water:12");
        ToBakery();
        Serve("cookie_sugar:3,water:2");
        Click(Cookies);
        Assert.Equal((9, 10), (Inventory.Bakery.Count("cookie_sugar"), Inventory.Snacks.Count("water")));

        Click(Receipt + "CancelOrder");
        Assert.Equal("Cancel Transaction?", Text("Popups/PopupManager/Popup/Title"));
        Click("Popups/PopupManager/Popup/Button2");
        Assert.Equal((12, 12), (Inventory.Bakery.Count("cookie_sugar"), Inventory.Snacks.Count("water")));
        Scene.Wait(0.7f);
        Assert.False(Shown("Popups/OrderReceipt"));
        Assert.Equal(1, Bakery.customersInQueue);

        Click(Register);
        Assert.True(Shown("Popups/OrderReceipt"));
        Icon(Receipt + "ReceiptIcon1", false, false);
        Assert.Equal(10, Inventory.Snacks.Count("water"));
    }

    // Job 3: nothing in stock: every line is crossed out, the order closes by itself, the customer
    // is lost, nothing is paid and no tip goes in the jar. The order is drawn from the one recipe
    // unlocked, here the active pack's.
    [Fact]
    public void AnOrderWithNothingInStockClosesByItselfAndTheCustomerIsLost()
    {
        Start();
        SteamApps.SetDlcInstalledForTests(ContentPackController.FindContentPack(ContentPackController.DLC.Christmas).steamAppID, true);
        ContentPackController.SharedInstance.Activate(ContentPackController.DLC.Christmas);
        Unlock("christmas_cookie_gingerbreadman");
        UnlockUpgrade(CatalogKey.upgrade_tipjar);
        ToBakery();
        Customer customer = Arrive();
        Assert.All(customer.order, line => Assert.Equal("christmas_cookie_gingerbreadman", line.itemHash));
        Click(Register);
        Scene.Frames(1);
        Icon(Receipt + "ReceiptIcon1", false, true);
        Assert.Equal(1, Stats.numberOfCustomersLost);
        Assert.Contains(Text(Complete + "customerDialogue"), Bakery.getCustomerDialogueCancelOptions());
        Assert.Equal(0, Bakery.customersInQueue);
        Scene.Wait(3.5f);
        Assert.Equal((100f, 0f), (Cash, TipJarTotal));
    }

    // Job 4: the tip goes into the jar in the popup's last second; the picture follows the total; a
    // first press shows the total, a second pays it out and empties the jar.
    [Fact]
    public void TheTipGoesInTheJarAndTwoPressesPayItOut()
    {
        Start();
        Unlock("cookie_sugar");
        UnlockUpgrade(CatalogKey.upgrade_tipjar);
        Stock("cookie_sugar:12");
        ToBakery();
        Arrive("cookie_sugar:1").tip = new Money(0, 75);
        Click(Register);
        Click(Cookies);
        Click(Receipt + "CompleteOrder");
        Scene.Wait(1f);
        Assert.Equal(0f, TipJarTotal);           // 2.5 s with one customer in the queue
        Scene.Wait(0.8f);
        Assert.Equal(0.75f, TipJarTotal, 2);
        Assert.Equal("money1", Sprite(Jar + "/moneyImage"));
        Assert.Equal("+$0<size=75%>.75</size>", Text(Jar + "/tipMoneyText"));
        PlayerDataController.SharedInstance.tipJar.addMoney(10f);
        Assert.Equal("money3", Sprite(Jar + "/moneyImage"));

        Scene.Wait(2.5f);
        Assert.Equal("", Text(Jar + "/tipMoneyText"));
        Click(Jar);
        Assert.Equal("$10<size=75%>.75</size>", Text(Jar + "/tipMoneyText"));
        Assert.True(Shown(Jar + "/objCollectSign"));
        Click(Jar);
        Scene.Wait(1.1f);
        Assert.Equal(100.15f + 10.75f, Cash, 2);
        Assert.Equal(0f, TipJarTotal);
        Assert.False(Shown(Jar + "/moneyImage"));
    }

    // Job 5: a batch moved to the bakery shows on a shelf; picking it up hides it; an empty slot
    // lists hidden stock of its type, most first; placing moves the stack back and is remembered.
    [Fact]
    public void ShelvesShowStockPickUpHidesItAndPlacingRemembersTheSlot()
    {
        Start();
        Unlock("cookie_sugar");
        ToBakery();
        Stock("cookie_sugar:12");                 // as the kitchen's move to bakery does
        Assert.Equal("cookie_sugar", Sprite(Cookies));
        Assert.True(Shown(Shelves + "Shelf1/Slot2/PlaceItemButton(Clone)"));

        Click(Cookies);
        Click("Popups/POPUP_ItemSelected/ButtonPickUp");
        Scene.Wait(0.1f);
        Assert.Equal((0, 12), (Inventory.Bakery.Count("cookie_sugar"), Inventory.BakeryHidden.Count("cookie_sugar")));
        Assert.True(Shown(Shelves + "Shelf1/Slot1/PlaceItemButton(Clone)"));

        Inventory.BakeryHidden.Add(Catalog.Get<BakedItem>("cookie_oatmeal"), 20);
        Inventory.BakeryHidden.Add(Catalog.Get<BakedItem>("bread_white"), 2);
        Click(Shelves + "Shelf2/Slot3/PlaceItemButton(Clone)");
        string list = "Popups/POPUP_SelectItem/scrollRect/content";
        Assert.Equal(new[] { "Oatmeal Raisin Cookies", "Sugar Cookies" }, Scene.Find(list).transform.Cast<Transform>()
            .Select(t => t.Find("titleText").GetComponent<Text>().text));
        Click(list + "/RecipeBar(Clone)#2");
        Scene.Wait(0.1f);
        Assert.False(Shown("Popups/POPUP_SelectItem"));
        Assert.Equal((12, 0), (Inventory.Bakery.Count("cookie_sugar"), Inventory.BakeryHidden.Count("cookie_sugar")));
        GameObject placed = Scene.Find(Shelves + "Shelf2/Slot3/SlotObject(Clone)");
        Assert.Equal(("cookie_sugar", "Place"), (placed.GetComponent<Image>().sprite.name, placed.GetComponent<Animator>().LastTrigger));
        Slot slot = Scene.Find(Shelves + "Shelf2/Slot3").GetComponent<Slot>();
        Assert.Equal("cookie_sugar", DataController.GetString("PreferredSlot3Shelf2"));

        slot.RemovePreferredSlotOverride();
        Assert.Null(slot.PreferredItem);
        Assert.Equal("", DataController.GetString("PreferredSlot3Shelf2"));

        // The snack basket bought in the bakery offers its restock at once.
        PlayerDataController.SharedInstance.playerLevel.level = 3;
        PlayerDataController.SharedInstance.playerMoney.addMoney(250);
        Click("HUD/ButtonUpgrades");
        Scene.Press(Scene.Find("Popups/POPUP_Upgrades/scrollRect/content").GetComponentsInChildren<UpgradeBar>()
            .First(bar => bar.titleText.text == "Snack Basket").gameObject, "UpgradeBar.ButtonPress", null);
        Click("Popups/PopupManager/Popup/Button2");
        Click("Popups/POPUP_Upgrades/ButtonClose");
        Assert.True(Shown(Shelves + "SnackBasket/Slot1/PlaceItemButton(Clone)"));
    }

    // Job 6: a shelf item shows its stars, "have / total" and price each; edit price opens the
    // finance bar; in the free version a price button shows the Premium popup and nothing changes.
    [Fact]
    public void AShelfItemShowsItsDetailsAndPriceLevelsNeedPremium()
    {
        Start();
        BakedItem cookie = Unlock("cookie_sugar");
        ToBakery();
        Stock("cookie_sugar:12");
        Inventory.BakeryHidden.Add(cookie, 5);
        Click(Cookies);
        string popup = "Popups/POPUP_ItemSelected/";
        Assert.Equal("Sugar Cookies", Text(popup + "titleText"));
        Assert.Equal(new[] { "enabledStarSprite", "disabledStarSprite", "disabledStarSprite" }, new[] { 1, 2, 3 }.Select(i => Sprite(popup + "star" + i)));
        Assert.Equal("12 / 17", Text(popup + "quantityText"));
        Assert.Equal("$0<size=75%>.15</size>", Text(popup + "sellPriceText"));

        Click(popup + "ButtonEditPrice");
        string bar = "Popups/POPUP_EditItemPrice/ItemFinanceBar/";
        Assert.Equal(("$0.15", "($1.72/batch)", "+40% NET PROFIT", ""), (Text(bar + "priceText"), Text(bar + "batchText"), Text(bar + "netProfitText"), Text(bar + "bonusText")));
        Assert.Equal("buttonPriceLevel3_Color", Sprite(bar + "ButtonNormal"));
        Click(bar + "ButtonHigh");
        Assert.Equal("Premium Required", Text("Popups/PopupManager/Popup/Title"));
        Assert.Equal(BakedItem.PriceMarkup.Normal, cookie.CurrentPriceMarkup);
        Assert.Equal("buttonPriceLevel3_Color", Sprite(bar + "ButtonNormal"));
    }

    // Job 7: the sign toggles once per moment and is saved a second later; no customers come while
    // closed; the door fades into the bakery.
    [Fact]
    public void TheSignClosesTheBakeryAndTheDoorLeadsIn()
    {
        string dir = Path.Combine(Path.GetTempPath(), "bakery-" + Guid.NewGuid().ToString("N"));
        Start(dir);
        Unlock("cookie_sugar");
        string sign = "Outside/ScrollRect/content/Sign";
        Assert.Equal("signOpen", Sprite(sign));
        Click(sign);
        Click(sign);                              // disabled for a moment: ignored
        Assert.True(Bakery.BakeryOpen);
        Scene.Wait(1.1f);
        Assert.False(Bakery.BakeryOpen);
        Assert.Equal("signClosed", Sprite(sign));
        Scene.Wait(60f);
        Assert.Equal(0, Bakery.customersInQueue);

        Start(dir);
        Assert.Equal("signClosed", Sprite(sign));
        Click("Outside/ScrollRect/content/Door");
        Assert.Equal("Open", Scene.Find("Outside/ScrollRect/content/Door").GetComponent<Animator>().LastTrigger);
        Scene.Wait(1.2f);
        Assert.True(Scene.Bakery.activeSelf);
        Assert.False(Scene.Outside.activeSelf);
    }

    // Rule: lines in stock wait to be taken, snacks are taken at once, lines not in stock are crossed
    // out and left out of the total; the order is ready once no line waits.
    [Theory]
    [InlineData("cookie_sugar:3", "cookie_sugar:12", false, "$0.45")]
    [InlineData("cookie_sugar:3,cake_chocolate:1", "cookie_sugar:12", false, "$0.45")]
    [InlineData("cookie_sugar:2,water:2,soda_cola:1", "cookie_sugar:12,water:12", false, "$1.50")]
    [InlineData("water:1,soda_cola:1,chips_potato:3,popcorn_salted:1", "water:1,soda_cola:1,chips_potato:1", true, "$2.35")]
    public void ReceiptIsReadyWhenNoLineWaitsAndTotalsWhatIsHandedOver(string order, string stock, bool readyAtOnce, string total)
    {
        Start();
        Unlock("cookie_sugar");
        Unlock("cake_chocolate");
        UnlockUpgrade(CatalogKey.upgrade_snackfridge);
        UnlockUpgrade(CatalogKey.upgrade_snackbasket);
        Stock(stock);
        ToBakery();
        Arrive(order);
        Bakery.ButtonCashRegister();
        Assert.Equal(readyAtOnce, Shown(Receipt + "CompleteOrder"));
        if (!readyAtOnce) Click(Cookies);
        Assert.True(Shown(Receipt + "CompleteOrder"));
        Assert.Equal(total, Text(Receipt + "totalPriceText"));
        Assert.Equal(Order(order).Count, Enumerable.Range(1, 4).Count(i => Shown(Receipt + "ReceiptIcon" + i)));
    }

    // Rule: cancelling gives back what each collected line took; a snack line short of stock took
    // (and returns) one.
    [Theory]
    [InlineData(5, 2, 3)]
    [InlineData(1, 3, 0)]
    public void CancellingReturnsWhatEachCollectedLineTook(int chipsInStock, int ordered, int whileCollected)
    {
        Start();
        UnlockUpgrade(CatalogKey.upgrade_snackbasket);
        Stock("chips_potato:" + chipsInStock);
        ToBakery();
        Serve("chips_potato:" + ordered);
        Assert.Equal(whileCollected, Inventory.Snacks.Count("chips_potato"));
        Click(Receipt + "CancelOrder");
        Click("Popups/PopupManager/Popup/Button2");
        Assert.Equal(chipsInStock, Inventory.Snacks.Count("chips_potato"));
    }

    // Rule: selling experience (with Business Class 1) is the batch's experience per unit sold,
    // raised by cheap and lowered by dear price levels; none without the upgrade.
    [Theory]
    [InlineData(BakedItem.PriceMarkup.Clearance, true, 17)]
    [InlineData(BakedItem.PriceMarkup.Sale, true, 15)]
    [InlineData(BakedItem.PriceMarkup.Normal, true, 13)]
    [InlineData(BakedItem.PriceMarkup.High, true, 11)]
    [InlineData(BakedItem.PriceMarkup.VeryHigh, true, 9)]
    [InlineData(BakedItem.PriceMarkup.Normal, false, 0)]
    public void SellingExperienceFollowsThePriceLevel(BakedItem.PriceMarkup markup, bool business, int experience)
    {
        Start();
        BakedItem cookie = Unlock("cookie_sugar");     // 53 experience a batch of 12
        if (business) UnlockUpgrade(CatalogKey.upgrade_class_business1);
        cookie.CurrentPriceMarkup = markup;            // as saved by a paid version
        try
        {
            Stock("cookie_sugar:12");
            ToBakery();
            Serve("cookie_sugar:3");
            Click(Cookies);
            Click(Receipt + "CompleteOrder");
            Assert.Equal(experience, PlayerDataController.SharedInstance.playerLevel.experience);
        }
        finally
        {
            cookie.CurrentPriceMarkup = BakedItem.PriceMarkup.Normal;
        }
    }

    // Rule: a snack sells for its restock price plus a quarter, split over a stack and rounded to
    // 5 cents (halves to even).
    [Theory]
    [InlineData("water", "$0.60")]
    [InlineData("soda_cola", "$0.85")]
    [InlineData("icecoffee_vanilla", "$1.90")]
    [InlineData("chips_potato", "$0.90")]
    public void SnackSellPriceIsRoundedToFiveCents(string snack, string price)
    {
        Assert.Equal(price, Catalog.Get<SnackItem>(snack).SellPrice.getMoneyString());
    }
}
