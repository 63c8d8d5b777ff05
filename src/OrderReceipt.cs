/*
 * Runs one customer's order receipt, from opening it through collection to payout or cancellation.
 * NewOrder resets the per-order state and calls UpdateOrder, which rebuilds the receipt for up to
 * four order slots. UpdateOrder also takes matching snacks from inventory by itself and marks the
 * order ready once every slot is collected or cannot be supplied. Baked goods are collected only
 * through BakeryItemSelected, which removes the stock and calls UpdateOrder again. When the order
 * is ready, CompleteOrder or ConfirmCompleteOrder pays out once; ConfirmCancelOrder instead
 * returns whatever was collected to inventory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using DRAVEDEX.Audio;
using DRAVEDEX.UI.PopupManagerSystem;


/// <summary>
/// Handles all communication as well as updating an order received by a customer.
/// 
/// Of note, Inventory.Bakery.Remove() will remove from BOTH Inventory.Bakery *and* BakeryController.SharedInstance.bakerySlotManager[index]
/// </summary>
public class OrderReceipt : MonoBehaviour
{

    [Header("Communication References")]
    public Animator customerOrders;
    /// <summary>
    /// Update eases this scrollRect's content toward its savedOffset every frame while the order is
    /// ready but not yet finalized.
    /// </summary>
    public ScrollDefault scrollDefault;
    /// <summary>
    /// The completion button is shown only while the order is ready. CloseOrder fetches a
    /// BUTTON_CompleteOrder component from it, so this object must carry one.
    /// </summary>
    public GameObject objCompleteOrder;
    public OrderCompletePopup orderCompletePopup;
    public GuideIndicator guideFirstCustomer;
    public AudioSource audioPrinting;

    [Header("Receipt UI")]
    public Text customerInfoText;
    public Text orderText;
    public Text pricesText;
    public Text totalPriceText;

    /// <summary>
    /// Each icon belongs to one order slot by its position in the customer's order. Slot 0 uses
    /// receiptIcon1 and slot 3 uses receiptIcon4; entries past the fourth get no icon.
    /// </summary>
    public ReceiptIcon receiptIcon1;
    public ReceiptIcon receiptIcon2;
    public ReceiptIcon receiptIcon3;
    public ReceiptIcon receiptIcon4;

    public delegate void OnCustomerServedEvent();
    /// <summary>
    /// ConfirmCompleteOrder raises this only when the order awards experience or credits. It is
    /// never raised on cancellation.
    /// </summary>
    public event OnCustomerServedEvent OnCustomerServed;

    /// <summary>
    /// SetReceiptSize picks one of these receipt heights by the number of displayable order lines,
    /// from 1 to 4.
    /// </summary>
    public const float HEIGHT_1_ITEM = 560f;
    public const float HEIGHT_2_ITEMS = 620f;
    public const float HEIGHT_3_ITEMS = 685f;
    public const float HEIGHT_4_ITEMS = 762f;

    /// <summary>
    /// Set on each NewOrder to the stored number plus one, and saved back only in
    /// ConfirmCompleteOrder. A cancelled order therefore leaves the stored counter unchanged, and
    /// the next order shows the same number again.
    /// </summary>
    private int orderNumber = 1;
    /// <summary>
    /// Assigned only by NewOrder. Every other method reads its order list, so NewOrder must run
    /// first.
    /// </summary>
    private Customer currentCustomer;
    /// <summary>
    /// Rebuilt from zero on every UpdateOrder pass. It sums only the lines the player has or has
    /// already collected, and ConfirmCompleteOrder pays out this amount.
    /// </summary>
    private Money moneyTotal;

    //stores data used to track if items have been collected
    private bool CollectedItem1 = false;
    /// <summary>
    /// CollectedItem1 to CollectedItem4 mark order slots 0 to 3 as collected. They are cleared only
    /// by NewOrder and ConfirmCancelOrder, which stops repeated UpdateOrder passes from taking the
    /// same snack twice.
    /// </summary>
    private bool CollectedItem2 = false;
    private bool CollectedItem3 = false;
    private bool CollectedItem4 = false;
    /// <summary>
    /// UpdateOrder sets this once every slot is collected or unavailable. NewOrder and
    /// ConfirmCancelOrder clear it.
    /// </summary>
    private bool OrderReady = false;
    /// <summary>
    /// Set at the start of ConfirmCompleteOrder, so rewards are granted at most once per order.
    /// </summary>
    private bool OrderFinalized = false;
    /// <summary>
    /// Counts collected slots. Zero at payout counts the customer as lost, and zero while ready
    /// makes Update complete the order at once.
    /// </summary>
    private int numberOfItemsCollected = 0;
    /// <summary>
    /// Holds item hashes of collected entries. ConfirmCompleteOrder grants experience, credits and
    /// sale stats only to order entries whose hash is in this list.
    /// </summary>
    private List<string> itemsCollected = new List<string>();

    private void Awake()
    {
        // The button stays hidden until UpdateOrder finds the order ready.
        objCompleteOrder.SetActive(false);
    }

    public void NewOrder(Customer customer)
    {
        //if customer isn't blank
        if (customer.customerName != "")
        {
            //reset these
            numberOfItemsCollected = 0;
            // These must be emptied before UpdateOrder runs, because UpdateOrder may collect
            // snacks immediately and append to them.
            itemsCollected.Clear();

            // The key starts at 0 when nothing is stored, so the first order ever is number 1.
            orderNumber = DataController.GetInt("OrderNumber", 0) + 1;

            //init save data
            currentCustomer = customer;
            // Every slot starts uncollected, so the first UpdateOrder pass is free to take snacks
            // for each slot.
            CollectedItem1 = false;
            CollectedItem2 = false;
            CollectedItem3 = false;
            CollectedItem4 = false;
            OrderReady = false;
            OrderFinalized = false;

            objCompleteOrder.SetActive(false);

            //update order
            UpdateOrder();
            // The receipt is shown only after its contents are built. A nameless customer leaves
            // the receipt exactly as it was.
            this.gameObject.SetActive(true);
        }
        else
        {
            Debug.LogWarning("Cannot open receipt as customer has left (or has no name)");
        }
    }

    private void Update()
    {
        //hide customer orders if shown
        if (this.gameObject.activeInHierarchy)
        {
            // While the receipt is open, the customer orders panel is pushed to its hidden state
            // every frame.
            if (customerOrders.gameObject.activeInHierarchy)
            {
                customerOrders.SetBool("Show", false);
                customerOrders.SetTrigger("Hide");
            }
        }
        //if order is ready to serve, scroll to bottom
        if (OrderReady && !OrderFinalized)
        {
            // When StopCameraSnappingOnBakedItems is set, the automatic scroll is skipped and the
            // player keeps control of the view.
            if (!BakeryController.SharedInstance.StopCameraSnappingOnBakedItems)
            {
                // Lerping with deltaTime * 5 closes a fixed share of the remaining gap each frame.
                // At 60 fps that is about 8%, so the content glides toward savedOffset rather than
                // jumping.
                scrollDefault.scrollRect.content.anchoredPosition = Vector2.Lerp(scrollDefault.scrollRect.content.anchoredPosition, scrollDefault.savedOffset, Time.deltaTime * 5); //scrolls to the bottom of the order
            }

            /// <summary>
            /// For DEMO PURPOSES ONLY
            /// </summary>
            if (numberOfItemsCollected <= 0)
            {
                Debug.LogWarning("You don't have what the customer wants");
                // A ready order with nothing collected means no slot could be supplied.
                // CompleteOrder then pays out zero and counts the customer as lost.
                CompleteOrder();
            }
        }
    }

    //Set the size of the receipt
    private void SetReceiptSize(int numberOfOrders)
    {
        // Only the height changes; the current width is carried over.
        RectTransform rt = GetComponent<RectTransform>();

        if (numberOfOrders == 1)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, HEIGHT_1_ITEM);
        }
        else if (numberOfOrders == 2)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, HEIGHT_2_ITEMS);
        }
        else if (numberOfOrders == 3)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, HEIGHT_3_ITEMS);
        }
        else if (numberOfOrders == 4)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, HEIGHT_4_ITEMS);
        }
        else
        {
            // A count of 0 or above 4 leaves the previous height in place.
            Debug.LogWarning("Order larger than max? (" + numberOfOrders + ")");
        }
    }

    //Sets up reciept UI elements to display the new order 
    public void UpdateOrder()
    {
        // D8 zero-pads to eight digits, so order 42 prints as ORDER #00000042.
        customerInfoText.text = "ORDER #" + orderNumber.ToString("D8") + "\n" +
                                "CUSTOMER: " + currentCustomer.customerName;
        // All icons are hidden first, and the loop re-enables one per displayable slot. A shorter
        // order therefore leaves no stale icons.
        receiptIcon1.gameObject.SetActive(false);
        receiptIcon2.gameObject.SetActive(false);
        receiptIcon3.gameObject.SetActive(false);
        receiptIcon4.gameObject.SetActive(false);
        moneyTotal = new Money(0, 0);
        orderText.text = "";
        pricesText.text = "";

        // Each flag defaults to true, so slots with no entry or with an item that is neither baked
        // nor snack count as done for readiness.
        bool iPart1c = true, iPart2c = true, iPart3c = true, iPart4c = true;
        int itemsImpossible = 0; //Items the player will not be able to save
        int counter = 0; //total item count

        foreach (InventoryItem inventoryItem in currentCustomer.order)
        {
            // Null entries are logged and skipped before counter advances, so they take no receipt
            // slot.
            if (inventoryItem == null)
            {
                Debug.LogWarning("InventoryItem is null!");
                continue;
            }

            bool possible = false;
            bool goodAmount = false;
            Money updateTotalPrice = null;

            //converts InventoryItem into BakedItem (if possible)
            BakedItem itemAsBakedGood = inventoryItem.item as BakedItem;
            SnackItem itemAsSnack = inventoryItem.item as SnackItem;

            // For baked goods this pass only checks stock. Removal happens in BakeryItemSelected
            // when the player picks the item.
            if (itemAsBakedGood != null)
            {
                possible = true;
                goodAmount = Inventory.Bakery.Has(inventoryItem);
                Money orderMoney = itemAsBakedGood.getPriceWithMarkup(true);
                // A fresh Money is built from dollars and cents, so the later multiplication works
                // on its own object rather than the item's price.
                updateTotalPrice = new Money(orderMoney.dollars, orderMoney.cents);
                orderText.text += inventoryItem.quantity.ToString() + "x " + itemAsBakedGood.ItemNameShort.ToUpper() + "\n";
            }
            else if (itemAsSnack != null)
            {
                possible = true;
                goodAmount = Inventory.Snacks.Has(inventoryItem);
                Money orderMoney = itemAsSnack.SellPrice;
                updateTotalPrice = new Money(orderMoney.dollars, orderMoney.cents);
                orderText.text += inventoryItem.quantity.ToString() + "x " + itemAsSnack.ItemNameShort.ToUpper() + "\n";

                //if collect fails, with a quanity - try just 1
                if (!goodAmount)
                {
                    // When the full quantity is not in stock, the check is retried with the second
                    // argument set to true. If that succeeds, the order entry itself is cut to
                    // quantity 1, so the price and removal below use 1.
                    goodAmount = Inventory.Snacks.Has(inventoryItem, true);
                    if (goodAmount)
                    {
                        inventoryItem.quantity = 1;
                    }
                }

                //if found at any quanitty - returns true & removes
                if (goodAmount)
                {
                    bool got = false;
                    // A slot already marked collected is skipped. Without this, every UpdateOrder
                    // rerun would remove the snack again.
                    if (counter == 0 && !CollectedItem1)
                    {
                        got = true;
                        CollectedItem1 = true;
                    }
                    else if (counter == 1 && !CollectedItem2)
                    {
                        got = true;
                        CollectedItem2 = true;
                    }
                    else if (counter == 2 && !CollectedItem3)
                    {
                        got = true;
                        CollectedItem3 = true;
                    }
                    else if (counter == 3 && !CollectedItem4)
                    {
                        got = true;
                        CollectedItem4 = true;
                    }

                    if (got)
                    {
                        //Required for total experience
                        numberOfItemsCollected++;
                        itemsCollected.Add(inventoryItem.itemHash);
                        // The removal uses the entry's quantity, which may already have been cut
                        // to 1 above.
                        Inventory.Snacks.Remove(inventoryItem, true, inventoryItem.quantity);
                    }
                }

            }

            if (possible)
            {
                // The line counts toward moneyTotal only if the item is in stock, or if the slot
                // is already collected (set below).
                bool activate = goodAmount; //if item should be collectible 

                //add item to the order UI
                if (counter == 0)
                {
                    receiptIcon1.gameObject.SetActive(true);
                    bool iPart1 = !goodAmount;
                    // The unforced not-in-stock value is saved for the readiness check, before the
                    // collected case overrides it.
                    iPart1c = iPart1;
                    // if already collected then set to false and ignore goodAmount
                    if (CollectedItem1)
                    {
                        // A collected item no longer needs stock, so the icon is not shown as
                        // missing even though inventory may now lack it.
                        iPart1 = false;
                        activate = true;
                    }
                    // The icon is taken from the entry's ItemData, and the item is shown as
                    // collected, missing, or neither.
                    receiptIcon1.SetIcon(inventoryItem.GetItem<ItemData>().icon, CollectedItem1, iPart1);

                    // The slot manager receives true when this slot is either missing from stock
                    // or already collected.
                    BakeryController.SharedInstance.bakerySlotManager.NewOrder(inventoryItem, (iPart1 || CollectedItem1));
                }
                else if (counter == 1)
                {
                    receiptIcon2.gameObject.SetActive(true);
                    bool iPart2 = !goodAmount;
                    iPart2c = iPart2;
                    // if already collected then set to false and ignore goodAmount
                    if (CollectedItem2)
                    {
                        iPart2 = false;
                        activate = true;
                    }
                    receiptIcon2.SetIcon(inventoryItem.GetItem<ItemData>().icon, CollectedItem2, iPart2);

                    BakeryController.SharedInstance.bakerySlotManager.NewOrder(inventoryItem, (iPart2 || CollectedItem2));
                }
                else if (counter == 2)
                {
                    receiptIcon3.gameObject.SetActive(true);
                    bool iPart3 = !goodAmount;
                    iPart3c = iPart3;
                    // if already collected then set to false and ignore goodAmount
                    if (CollectedItem3)
                    {
                        iPart3 = false;
                        activate = true;
                    }
                    receiptIcon3.SetIcon(inventoryItem.GetItem<ItemData>().icon, CollectedItem3, iPart3);

                    BakeryController.SharedInstance.bakerySlotManager.NewOrder(inventoryItem, (iPart3 || CollectedItem3));
                }
                else if (counter == 3)
                {
                    receiptIcon4.gameObject.SetActive(true);
                    bool iPart4 = !goodAmount;
                    iPart4c = iPart4;
                    // if already collected then set to false and ignore goodAmount
                    if (CollectedItem4)
                    {
                        iPart4 = false;
                        activate = true;
                    }
                    receiptIcon4.SetIcon(inventoryItem.GetItem<ItemData>().icon, CollectedItem4, iPart4);

                    BakeryController.SharedInstance.bakerySlotManager.NewOrder(inventoryItem, (iPart4 || CollectedItem4));
                }


                if (updateTotalPrice != null)
                {
                    // The unit price is scaled by quantity. For example, 3 items at $1.25 each
                    // print as a $3.75 line.
                    updateTotalPrice = updateTotalPrice.getMultipliedValue(inventoryItem.quantity);

                    //if the player already has the item, doesn't matter if its available or not
                    if (activate)
                    {
                        // Lines for items the player lacks are printed but left out of the total.
                        moneyTotal.addMoney(updateTotalPrice);
                    }
                    pricesText.text += updateTotalPrice.getMoneyString(true) + "\n";
                }
                else
                {
                    pricesText.text += "??\n";
                }

            }
            else
            {
                // Entries that are neither baked nor snack get no line and reduce the receipt
                // height.
                itemsImpossible++;
            }

            // The counter also advances for impossible entries, so slot numbers stay aligned with
            // positions in the order list.
            counter++;
        }

        // For example, an order of 3 entries with one impossible gives 2 lines and a height of
        // 620.
        SetReceiptSize(currentCustomer.order.Count - itemsImpossible);

        totalPriceText.text = moneyTotal.getMoneyString(true);

        //checks if player has collected all items
        bool iPart1Done = CollectedItem1 || iPart1c;
        bool iPart2Done = CollectedItem2 || iPart2c;
        bool iPart3Done = CollectedItem3 || iPart3c;
        bool iPart4Done = CollectedItem4 || iPart4c;
        // The order is ready when every slot is collected or unavailable. For example, with two
        // entries where slot 0 is collected and slot 1 is out of stock, the order is ready and
        // only slot 0 is paid for.
        if ((currentCustomer.order.Count == 1 && iPart1Done) ||

            (currentCustomer.order.Count == 2 && iPart1Done && iPart2Done) ||
            (currentCustomer.order.Count == 3 && iPart1Done && iPart2Done && iPart3Done) ||
            (currentCustomer.order.Count == 4 && iPart1Done && iPart2Done && iPart3Done && iPart4Done))
        {
            OrderReady = true;
            objCompleteOrder.SetActive(true);
            // F2 shows the total with two decimals on the register, for example 3.5 as 3.50.
            BakeryController.SharedInstance.SetCashRegisterDisplay(moneyTotal.getMoneyValue().ToString("F2"));
        }
    }

    public void CloseOrder()
    {
        // DelayClose on the completion button runs before the receipt plays its exit animation.
        objCompleteOrder.GetComponent<BUTTON_CompleteOrder>().DelayClose();
        GetComponent<Animator>().SetTrigger("Exit");
    }

    public void CancelOrder()
    {
        // NO has no callback, so it only dismisses the popup. YES runs ConfirmCancelOrder.
        List<PopupButton> popupButtons = new List<PopupButton> {
            new PopupButton(ButtonThemes.Negative, "NO", null),
            new PopupButton(ButtonThemes.Positive, "YES", ConfirmCancelOrder)
        };

        List<string> popupMessages = new List<string> { "Cancel Transaction?", "This will minimize this order and return items back to you.\n\nAre you sure?" };

        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle, popupButtons, popupMessages);
    }

    //Once you cancel an order, there's no way to get it back
    private void ConfirmCancelOrder()
    {
        // Slots are matched by position, with the same counter scheme that UpdateOrder and
        // BakeryItemSelected use to set the flags.
        int counter = 0;
        foreach (InventoryItem inventoryItem in currentCustomer.order)
        {
            //Converts InventoryItem into BakedItem (if possible)
            BakedItem itemAsBakedGood = inventoryItem.item as BakedItem;
            SnackItem itemAsSnack = inventoryItem.item as SnackItem;
            InventorySystem invSystem = null;

            if (itemAsBakedGood != null)
            {
                invSystem = Inventory.Bakery;
            }
            else if (itemAsSnack != null)
            {
                invSystem = Inventory.Snacks;
            }
            else
            {
                Debug.LogWarning("Unidentified Item!");
                continue;
            }

            // Only collected slots are returned, using the quantity on the order entry, and each
            // flag is cleared so the return cannot repeat.
            if (counter == 0 && CollectedItem1)
            {
                CollectedItem1 = false;

                //Returns collected items
                invSystem.Add(inventoryItem.item, inventoryItem.quantity);
            }
            else if (counter == 1 && CollectedItem2)
            {
                CollectedItem2 = false;

                //Returns collected items
                invSystem.Add(inventoryItem.item, inventoryItem.quantity);
            }
            else if (counter == 2 && CollectedItem3)
            {
                CollectedItem3 = false;

                //Returns collected items
                invSystem.Add(inventoryItem.item, inventoryItem.quantity);
            }
            else if (counter == 3 && CollectedItem4)
            {
                CollectedItem4 = false;

                //Returns collected items
                invSystem.Add(inventoryItem.item, inventoryItem.quantity);
            }

            counter++;
        }

        //Clears the select baked good slot(s) of customer order
        BakeryController.SharedInstance.bakerySlotManager.ClearOrder();

        // Both flags are reset and the button hidden, so the cancelled order cannot be completed
        // afterward.
        OrderReady = false;
        OrderFinalized = false;
        objCompleteOrder.SetActive(false);

        //Cancels popup
        GetComponent<Animator>().SetTrigger("Exit");
    }

    public void CompleteOrder()
    {
        // Slots are cleared here before payout. A direct call to ConfirmCompleteOrder skips that
        // step.
        if (OrderReady && !OrderFinalized)
        {
            //Clears the select baked good slot(s) of customer order
            BakeryController.SharedInstance.bakerySlotManager.ClearOrder();

            ConfirmCompleteOrder();
        }
    }

    public void ConfirmCompleteOrder()
    {
        if (OrderReady && !OrderFinalized)
        {
            // Finalized is set before any reward is granted. A second call, such as one from
            // Update in the same frame, then fails the guard above and does nothing.
            OrderFinalized = true;

            // Saving the number here is what lets the next NewOrder advance past it.
            DataController.SetInt("OrderNumber", orderNumber);

            // This upgrade gates experience only. Bonus credits and sale stats are granted whether
            // or not it is unlocked.
            Upgrade upgrade_ClassBusiness = Catalog.Get<Upgrade>(CatalogKey.upgrade_class_business1);

            //Gives experience points for every baked good earned
            int totalExp = 0;
            int bonusCurrency = 0;
            foreach (InventoryItem inventoryItem in currentCustomer.order)
            {
                // Entries that were never collected earn no experience, credits or sale counts.
                if (itemsCollected.Contains(inventoryItem.itemHash))
                {
                    //Converts InventoryItem into BakedItem (if possible)
                    BakedItem itemAsBakedGood = inventoryItem.item as BakedItem;
                    SnackItem itemAsSnack = inventoryItem.item as SnackItem;

                    if (itemAsBakedGood != null)
                    {
                        // A non-positive quantity is only logged, and processing continues with
                        // it.
                        if (inventoryItem.quantity <= 0)
                        {
                            Debug.LogWarning("Item Quantity is zero!");
                        }

                        //Gives experience
                        if (upgrade_ClassBusiness.isUnlocked)
                        {
                            float expPerBakedItem = itemAsBakedGood.getExperience();
                            if (expPerBakedItem > 0)
                            {
                                // Experience is shared per unit of the batch. For example, 12
                                // experience for a batch of 6 gives 6 for 3 units.
                                float totalMakesQuantityExp = expPerBakedItem / itemAsBakedGood.makesQuantity * inventoryItem.quantity;
                               
                                float priceMarkupBonusExp = 0f;
                                // Cheaper markups earn more experience and pricier ones less, by
                                // up to 30% either way.
                                switch (itemAsBakedGood.CurrentPriceMarkup)
                                {
                                    case BakedItem.PriceMarkup.Clearance:
                                        priceMarkupBonusExp = 0.3f;
                                        break;
                                    case BakedItem.PriceMarkup.Sale:
                                        priceMarkupBonusExp = 0.15f;
                                        break;
                                    case BakedItem.PriceMarkup.Normal:
                                        priceMarkupBonusExp = 0f;
                                        break;
                                    case BakedItem.PriceMarkup.High:
                                        priceMarkupBonusExp = -0.15f;
                                        break;
                                    case BakedItem.PriceMarkup.VeryHigh:
                                        priceMarkupBonusExp = -0.3f;
                                        break;
                                }

                                // Continuing the example, 6 at Sale becomes 6 × 1.15 = 6.9, which
                                // rounds to 7.
                                totalExp += Mathf.RoundToInt(totalMakesQuantityExp * (1f + priceMarkupBonusExp));
                            }
                        }

                        // Credits are shared per unit like experience, e.g. 10 for a batch of 6
                        // gives 5 for 3 units.
                        bonusCurrency += Mathf.RoundToInt(itemAsBakedGood.getBonusCurrencyCredits() / (float)itemAsBakedGood.makesQuantity * inventoryItem.quantity);

                        //increment achievement stats
                        switch (itemAsBakedGood.category)
                        {
                            case BakedItem.Categories.Cake:
                                // Sale counts go up by the full collected quantity, in the
                                // matching category.
                                Achievements.Instance.numberOfCakesSold += inventoryItem.quantity;
                                break;
                            case BakedItem.Categories.Cookie:
                                Achievements.Instance.numberOfCookiesSold += inventoryItem.quantity;
                                break;
                            case BakedItem.Categories.Muffin:
                                Achievements.Instance.numberOfMuffinsSold += inventoryItem.quantity;
                                break;
                            case BakedItem.Categories.Cupcake:
                                Achievements.Instance.numberOfCupcakesSold += inventoryItem.quantity;
                                break;
                            case BakedItem.Categories.Donut:
                                Achievements.Instance.numberOfDonutsSold += inventoryItem.quantity;
                                break;
                            case BakedItem.Categories.Bread:
                                Achievements.Instance.numberOfBreadsSold += inventoryItem.quantity;
                                break;
                            case BakedItem.Categories.Pies:
                                Achievements.Instance.numberOfPiesSold += inventoryItem.quantity;
                                break;
                            case BakedItem.Categories.Specialty:
                                Achievements.Instance.numberOfSpecialtiesSold += inventoryItem.quantity;
                                break;
                        }
                    }
                    else if (itemAsSnack != null && inventoryItem.quantity > 0)
                    {
                        //increment snack sold achievement value
                        Achievements.Instance.numberOfSnacksSold += inventoryItem.quantity;
                    }
                }
            }

            // Experience is granted once, as a single sum for the whole order.
            if (totalExp > 0)
            {
                PlayerDataController.SharedInstance.GiveExperience(totalExp);
            }
            else
            {
                Debug.LogWarning("No experience to give!");
            }

            //Gives credits for every item earned
            ContentPackManager packManager = ContentPackController.SharedInstance.CurrentPackManager;
            // The content pack's bonus applies only when a pack manager exists and the order
            // earned money.
            if (packManager != null && moneyTotal.getMoneyValue() > 0)
            {
                bonusCurrency += packManager.GetBonusCurrency();
            }

            if (bonusCurrency > 0)
            {
                if (packManager != null)
                {
                    packManager.AddCurrency(bonusCurrency);
                }
                else
                {
                    Debug.LogWarning("Wanted to give +" + bonusCurrency + " credits but Content Pack Manager is null!");
                }
            }

            BakeryController.SharedInstance.lastCustomerServedName = currentCustomer.customerName;
            // The player receives moneyTotal, which holds only the collected or in-stock lines.
            PlayerDataController.SharedInstance.GiveMoney(moneyTotal);

            Achievements.Instance.totalAmountOfEarnings += moneyTotal.getMoneyValue();

            Money tippedMoney = new Money(0, 0);
            // A tip counts only when the order earned money. It is not added to moneyTotal here;
            // it is handed to orderCompletePopup and recorded in the tip stats.
            if (currentCustomer.tip.getMoneyValue() > 0 && moneyTotal.getMoneyValue() > 0)
            {
                tippedMoney.addMoney(currentCustomer.tip);
                Achievements.Instance.totalAmountOfTips += currentCustomer.tip.getMoneyValue();
            }

            //notify about level ups + received credits
            if (totalExp > 0 || bonusCurrency > 0)
            {
                // The null check avoids invoking the event when there are no subscribers.
                if (OnCustomerServed != null)
                {
                    OnCustomerServed();
                }
            }

            //update achievements regarding customer counters
            if (numberOfItemsCollected > 0)
            {
                // A customer counts as served if at least one slot was collected, and as lost
                // otherwise.
                Achievements.Instance.numberOfCustomersServed++;
            }
            else
            {
                Achievements.Instance.numberOfCustomersLost++;
            }

            //SAVE ACHIEVEMENT DATA
            Achievements.Instance.SaveStats();

            // The receipt closes before the completion popup opens and the customer finishes.
            CloseOrder();
            orderCompletePopup.NewOrder(currentCustomer, tippedMoney, numberOfItemsCollected);

            currentCustomer.FinishOrder();

            // The first-customer guide is armed only once, and not after it is complete. The
            // delayed update runs on GameController with a 2-second delay.
            if (!guideFirstCustomer.active && !GuideIndicator.isComplete(guideFirstCustomer.hashName))
            {
                guideFirstCustomer.active = true;
                GameController.SharedInstance.StartCoroutine(GameController.SharedInstance.DelayUpdateGuide(2f));
            }

        }
    }

    //Allows you to collect a customer's requested baked item and adds up totals
    public bool BakeryItemSelected(InventoryItem inventoryItem)
    {

        // The picked item is matched to order entries by hashName. It claims the first matching,
        // uncollected slot in order, and that slot must also be in bakery stock.
        bool getItems = false;
        int itemQuantity = 0;

        int counter = 0;
        foreach (InventoryItem checkItem in currentCustomer.order)
        {
            //if item is the correct one
            if (checkItem.item.hashName == inventoryItem.item.hashName)
            {
                // A matching slot that is already collected falls through to later entries of the
                // same item.
                if (Inventory.Bakery.Has(checkItem))
                {
                    if (counter == 0 && !CollectedItem1)
                    {
                        getItems = true;
                        CollectedItem1 = true;
                    }
                    else if (counter == 1 && !CollectedItem2)
                    {
                        getItems = true;
                        CollectedItem2 = true;
                    }
                    else if (counter == 2 && !CollectedItem3)
                    {
                        getItems = true;
                        CollectedItem3 = true;
                    }
                    else if (counter == 3 && !CollectedItem4)
                    {
                        getItems = true;
                        CollectedItem4 = true;
                    }

                    if (getItems)
                    {
                        // The quantity to remove comes from the order entry, not from the selected
                        // item.
                        itemQuantity = checkItem.quantity;
                        BakeryController.SharedInstance.SetCashRegisterDisplay(checkItem);
                        // Only one slot is claimed per selection, so two entries of the same item
                        // need two picks.
                        break;
                    }
                }
            }
            counter++;
        }

        if (getItems)
        {
            //required for total experience
            numberOfItemsCollected++;
            // The hash stored here is what ConfirmCompleteOrder checks when granting rewards.
            itemsCollected.Add(inventoryItem.itemHash);

            //collect items from player
            Inventory.Bakery.Remove(inventoryItem, true, itemQuantity);

            //Play coin sound
            SoundManager.SharedInstance.PlaySound(SoundKeys.buy);

            // UpdateOrder runs again to refresh icons and the total and to recheck readiness. Its
            // collected-flag guards stop snacks from being taken a second time.
            UpdateOrder();
        }

        // False means no slot matched or was in stock; in that case nothing was removed and no
        // sound was played.
        return getItems;
    }

    public void PlayPrinting()
    {
        audioPrinting.Play();
    }
}
