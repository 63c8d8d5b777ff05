/*
 * Spawns customers on a random timer while the bakery is open and the queue has room, and gives
 * each one a random order drawn from what can currently be sold. The player serves the first
 * waiting customer. Update runs both the arrival countdown and the end of serving, which it
 * detects when the receipt object has deactivated itself. ButtonCashRegister starts serving by
 * handing the counter customer to the receipt and setting isServing through SetServing, which also
 * notifies listeners. The open flag lives in saved data, so closing the bakery persists and pauses
 * arrivals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;
using DRAVEDEX.UI.PopupManagerSystem;

/// <summary>
/// The bakery front: customers come in while the bakery is open, queue up, and the one at the
/// counter is served through the order popup, the cash register and the receipt.
/// </summary>
public class BakeryController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other components reach the controller through it, so it holds a value only
    /// after this object has woken.
    /// </summary>
    public static BakeryController SharedInstance;

    [Header("Settings")]
    public float minCustomerDelay = 20f;    // Seconds between customers
    public float maxCustomerDelay = 40f;
    /// <summary>
    /// Arrivals pause, with the countdown frozen, while customersInQueue is at or above this
    /// number.
    /// </summary>
    public int maxCustomersInQueue = 5;
    public bool StopCameraSnappingOnBakedItems;

    [Header("References")]
    public BakerySlotManager bakerySlotManager;
    public GameObject prefabCustomer;
    public Transform customerLine;          // The first customer in line stands at the counter
    public OrderPopup orderPopup;
    public OrderReceipt orderReceipt;
    public Text cashRegisterText;
    public Upgrade upgradeSnackFridge;
    public Upgrade upgradeSnackBasket;

    [HideInInspector]
    public int customersInQueue;
    [HideInInspector]
    public string lastCustomerServedName;

    public delegate void OnServingCustomerStatusChangeEvent(bool isServing);
    public event OnServingCustomerStatusChangeEvent OnServingCustomerStatusChange;

    private float customerTimer;
    /// <summary>
    /// True from ButtonCashRegister until Update sees the receipt close; while it is true a second
    /// serve is refused.
    /// </summary>
    private bool isServing;

    private static readonly string[] customerDialogueOptions = {
        "Thank you!",
        "This looks delicious!",
        "See you tomorrow!",
        "Have a great day!",
        "Smells wonderful in here!"
    };

    private static readonly string[] customerDialogueCancelOptions = {
        "Maybe next time...",
        "You didn't have anything I wanted.",
        "I'll try somewhere else.",
        "Oh well..."
    };

    /// <summary>
    /// Saved; a new bakery starts open.
    /// </summary>
    public bool BakeryOpen
    {
        // The flag is kept inverted under the key BakeryClosed, so open means that flag is false;
        // the setter writes the opposite of the given value and saves at once.
        get { return !DataController.GetBool("BakeryClosed"); }
        set
        {
            DataController.SetBool("BakeryClosed", !value);
            DataController.Save();
        }
    }

    void Awake()
    {
        SharedInstance = this;
        // The first customer also waits a random delay, 20 to 40 seconds with the default
        // settings, rather than arriving at once.
        customerTimer = Random.Range(minCustomerDelay, maxCustomerDelay);
    }

    void Update()
    {
        if (BakeryOpen && customersInQueue < maxCustomersInQueue)
        {
            // The countdown only advances while open and below the queue cap, so time spent full
            // or closed does not count toward the next arrival.
            customerTimer -= Time.deltaTime;
            if (customerTimer <= 0f)
            {
                // The timer is rearmed before NewCustomer runs, so an arrival that finds an empty
                // menu still waits a full new delay before the next try.
                customerTimer = Random.Range(minCustomerDelay, maxCustomerDelay);
                NewCustomer();
            }
        }

        // The receipt closes itself when the order is finished or cancelled.
        if (isServing && !orderReceipt.gameObject.activeSelf)
        {
            SetServing(false);
        }
    }

    void NewCustomer()
    {
        // What can be ordered: unlocked recipes (the active pack's too), and the snacks of unlocked
        // fridge/basket upgrades
        List<SlotItem> menu = new List<SlotItem>();
        // Pack recipes are added only when a pack manager exists; without one, an empty list keeps
        // AddRange valid.
        List<BakedItem> recipes = Catalog.GetAll<BakedItem>();
        recipes.AddRange(ContentPackController.SharedInstance.CurrentPackManager?.GetPackBakedItems() ?? new List<BakedItem>());
        foreach (BakedItem bakedItem in recipes)
        {
            if (bakedItem.IsRecipeUnlocked)
                menu.Add(bakedItem);
        }
        foreach (SnackItem snack in Catalog.GetAll<SnackItem>())
        {
            // A snack qualifies only if the upgrade for its slot type is unlocked and the player's
            // level has reached its minLevel; snacks of any other slot type never qualify.
            bool unlocked = (snack.slotType == Slot.SlotType.Fridge && upgradeSnackFridge.isUnlocked)
                         || (snack.slotType == Slot.SlotType.SnackBasket && upgradeSnackBasket.isUnlocked);
            if (unlocked && snack.minLevel <= PlayerDataController.SharedInstance.playerLevel.level)
                menu.Add(snack);
        }
        // An empty menu returns before the queue counter rises, so no customer is spawned.
        if (menu.Count <= 0)
        {
            Debug.Log("No customers yet: nothing on the menu");
            return;
        }

        // Popular items are asked for half of the time
        List<SlotItem> popular = new List<SlotItem>();
        // Only unlocked baked items from the popular slots are kept; entries the catalog lookup
        // returns null for are dropped.
        foreach (BusinessController.PopularItem popularItem in BusinessController.SharedInstance.popularItems)
        {
            BakedItem bakedItem = Catalog.Get<BakedItem>(popularItem.catalogHash);
            if (bakedItem != null && bakedItem.IsRecipeUnlocked)
                popular.Add(bakedItem);
        }

        List<InventoryItem> order = new List<InventoryItem>();
        // Integer Random.Range excludes its upper bound, so this gives 1 to 4 draws, and the
        // quantity below is 1 to 3 units per line.
        int lines = Random.Range(1, 5);
        // A draw that matches an item already ordered is skipped rather than redrawn, so three
        // draws of the same item leave a one-line order.
        for (int i = 0; i < lines; i++)
        {
            // When any popular item exists, each draw has a 50% chance of using the popular list;
            // otherwise it uses the full menu.
            List<SlotItem> from = (popular.Count > 0 && Random.value < 0.5f) ? popular : menu;
            SlotItem item = from[Random.Range(0, from.Count)];
            // One line per item
            if (order.Exists(ii => ii.itemHash == item.hashName))
                continue;

            InventoryItem line = new InventoryItem();
            line.itemHash = item.hashName;
            line.quantity = Random.Range(1, 4);
            order.Add(line);
        }

        // The customer becomes the last child of customerLine, so child order follows arrival
        // order.
        Customer customer = Instantiate(prefabCustomer, customerLine).GetComponent<Customer>();
        customer.customerName = NameGenerator.CreateName("", Random.value < 0.5f, true, true);
        customer.order = order;
        // The second argument is 25 to 200 in steps of 25; for example, a roll of 3 gives 75.
        customer.tip = new Money(0, Random.Range(1, 9) * 25);
        customersInQueue++;

        Debug.Log("Customer " + customer.customerName + " arrived (" + customersInQueue + " in queue)");
    }

    /// <summary>
    /// The customer at the counter: the first in line who has not left.
    /// </summary>
    Customer CustomerAtCounter()
    {
        // Children are checked in hierarchy order and those with an empty name are passed over;
        // null means nobody is waiting.
        foreach (Transform child in customerLine)
        {
            Customer customer = child.GetComponent<Customer>();
            if (customer.customerName != "")
                return customer;
        }
        return null;
    }

    /// <summary>
    /// The cash register: opens the receipt for the customer at the counter.
    /// </summary>
    public void ButtonCashRegister()
    {
        Customer customer = CustomerAtCounter();
        if (customer == null || isServing)
        {
            Debug.Log("No customer to serve");
            return;
        }

        // An open order popup is cancelled first, so only the receipt handles this customer.
        if (orderPopup.gameObject.activeSelf)
        {
            orderPopup.ButtonCancel(true);
        }
        orderReceipt.NewOrder(customer);
        orderReceipt.PlayPrinting();
        SetServing(true);
    }

    void SetServing(bool serving)
    {
        isServing = serving;
        if (!serving)
        {
            // The display is cleared only on stop, so while serving it keeps whatever was last
            // written to it.
            cashRegisterText.text = "";
        }
        // Listeners receive both transitions: true on start and false on end.
        if (OnServingCustomerStatusChange != null)
        {
            OnServingCustomerStatusChange(serving);
        }
    }

    public void SetCashRegisterDisplay(string text)
    {
        // Prefixes the text with a dollar sign; for example, 4.50 shows as $4.50.
        cashRegisterText.text = "$" + text;
    }

    public void SetCashRegisterDisplay(InventoryItem item)
    {
        // Shows the quantity and the uppercased short name, so 2 of an item short-named Roll shows
        // 2x ROLL; the item must resolve as a BakedItem.
        cashRegisterText.text = item.quantity + "x " + item.GetItem<BakedItem>().ItemNameShort.ToUpper();
    }

    public string[] getCustomerDialogueOptions()
    {
        // Returns the shared static array itself, so any element a caller changes is seen by every
        // other caller.
        return customerDialogueOptions;
    }

    public string[] getCustomerDialogueCancelOptions()
    {
        return customerDialogueCancelOptions;
    }

    public void PopupEditPricePremium()
    {
        // NO has no action and only closes the popup; YES runs OpenPremium.
        PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle,
            new List<PopupButton>()
            {
                new PopupButton(ButtonThemes.Normal, "NO", null),
                new PopupButton(ButtonThemes.Positive, "YES", OpenPremium)
            },
            new List<string>()
            {
                "Premium Required",
                "Setting price levels requires Premium.\n\nWould you like to learn more about Premium?"
            });
    }

    void OpenPremium()
    {
        GameController.SharedInstance.OpenPackDLC(ContentPackController.DLC.Premium);
    }
}
