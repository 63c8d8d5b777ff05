// The bakery front's part of the scene: the shelves (tray, cake and bread slots, the fridge and the
// snack basket), the customer line, the cash register and the tip jar; the order popup, the receipt
// and the order-complete popup; the select-item, item-selected and edit-price popups; the shelf
// objects of every baked item and snack; and the queue badge on the outside's door.
using System.Collections.Generic;
using System.Linq;
using DRAVEDEX.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// Runs inside Build after BuildKitchen and before Wire, while every root is still inactive, so
    /// nothing set up here wakes until the roots are turned on. Wire later fills serialized fields
    /// left empty here.
    /// </summary>
    static partial void BuildBakery()
    {
        // GetComponent does not add, so a BakeryController must already sit on this object;
        // otherwise bakery is null and the next line throws.
        BakeryController bakery = Obj(Controllers, "BakeryController").GetComponent<BakeryController>();
        GameObject content = Obj(Bakery, "ScrollRect/content");
        bakery.upgradeSnackFridge = Catalog.Get<Upgrade>(CatalogKey.upgrade_snackfridge);
        bakery.upgradeSnackBasket = Catalog.Get<Upgrade>(CatalogKey.upgrade_snackbasket);

        // Shelves: two tray shelves, a cake stand, a bread shelf (shelf IDs 1-4); the fridge and the
        // basket keep one snack each (shelf ID 0).
        BakerySlotManager slots = bakery.bakerySlotManager = Add<BakerySlotManager>(content, "Shelves");
        // A fresh list, so slots from any earlier build are not kept.
        slots.slots = new List<Slot>();
        // Makes COUNT slots under Shelves/NAME named Slot1, Slot2 and so on, with 1-based slot IDs
        // within the shelf. For shelf 0 the i-th catalog snack of that slot type becomes slot
        // i+1's default item, so COUNT must not exceed the number of such snacks.
        void Shelf(string name, Slot.SlotType type, int shelf, int count)
        {
            // Also computed for tray, cake and bread shelves, but read only when shelf is 0.
            SnackItem[] snacks = Catalog.GetAll<SnackItem>().Where(s => s.slotType == type).ToArray();
            for (int i = 0; i < count; i++)
            {
                Slot slot = Add<Slot>(slots.gameObject, name + "/Slot" + (i + 1));
                slot.gameObject.AddComponent<Image>();
                slot.slotType = type;
                slot.ID_Shelf = shelf;
                slot.ID_Slot = i + 1;
                if (shelf == 0) slot.defaultPreferredItem = snacks[i];
                slots.slots.Add(slot);
            }
        }
        // For example, Shelf1 gets Slot1 to Slot4 with ID_Shelf 1 and ID_Slot 1 to 4. The four
        // shelves give 13 slots in all.
        Shelf("Shelf1", Slot.SlotType.Tray, 1, 4);
        Shelf("Shelf2", Slot.SlotType.Tray, 2, 4);
        Shelf("CakeStand", Slot.SlotType.Cake, 3, 3);
        Shelf("BreadShelf", Slot.SlotType.Bread, 4, 2);
        // The count is the number of fridge snacks, so each one gets exactly one slot, in catalog
        // order. The basket follows the same rule on the next line.
        Shelf("Fridge", Slot.SlotType.Fridge, 0, Catalog.GetAll<SnackItem>().Count(s => s.slotType == Slot.SlotType.Fridge));
        Shelf("SnackBasket", Slot.SlotType.SnackBasket, 0, Catalog.GetAll<SnackItem>().Count(s => s.slotType == Slot.SlotType.SnackBasket));
        // A null action adds no click listener.
        slots.prefabPlaceItemButton = Button(Prefabs, "PlaceItemButton", null).gameObject;

        // What each item looks like on a shelf.
        foreach (SlotItem item in Catalog.GetAll<BakedItem>().Concat(Catalog.GetAll<BakedItem_Christmas>())
            .Concat(Catalog.GetAll<BakedItem_Halloween>()).Concat(Catalog.GetAll<BakedItem_Spring>()).Concat<SlotItem>(Catalog.GetAll<SnackItem>()))
        {
            // One template per item, under the inactive Prefabs root. The item keeps it in
            // prefabBakerySlotObject, so each item has its own look on the shelf.
            GameObject go = new GameObject("SlotObject");
            go.transform.SetParent(Prefabs.transform);
            Button button = go.AddComponent<Button>();
            SlotObject slotObject = go.AddComponent<SlotObject>();
            button.image = go.AddComponent<Image>();
            button.image.sprite = item.icon;
            button.onClick.AddPersistentListener(slotObject.ButtonPress);
            slotObject.gameObject.AddComponent<Animator>();
            slotObject.objOrderIndicator = Hidden(slotObject.gameObject, "OrderIndicator");
            item.prefabBakerySlotObject = slotObject.gameObject;
        }

        // Customers line up at the counter; the register serves the first.
        Button customerButton = Button(Prefabs, "Customer", null);
        // The customer template stays under Prefabs. The controller gets it in prefabCustomer and
        // the Customers object as the line's parent.
        Customer customer = customerButton.gameObject.AddComponent<Customer>();
        customerButton.onClick.AddPersistentListener(customer.ButtonPress);
        bakery.prefabCustomer = customer.gameObject;
        bakery.customerLine = Obj(content, "Customers").transform;
        GameObject counter = Obj(content, "Counter");
        Button(counter, "CashRegister", bakery.ButtonCashRegister);
        bakery.cashRegisterText = Add<Text>(counter, "CashRegister/Display");
        ScrollDefault scrollDefault = Add<ScrollDefault>(Bakery, "ScrollRect");
        scrollDefault.scrollRect = scrollDefault.GetComponent<ScrollRect>();
        scrollDefault.scrollToObject = (RectTransform)counter.transform;
        // One Animator shared by the order popup, the completion popup and the receipt.
        Animator customerOrders = Add<Animator>(content, "CustomerOrders");
        Button jar = Button(content, "TipJar", null);
        jar.onClick.AddListener(jar.gameObject.AddComponent<TipJar>().CollectTips);

        // The order popup, the receipt and the order-complete popup close with their own Exit.
        OrderPopup orderPopup = bakery.orderPopup = Popup<OrderPopup>("OrderPopup", false);
        // The exit clip watches an Animator on the popup itself, not a popupAnimator child,
        // because Popup was called without one. Once Exit is set, the popup hides half a second
        // later.
        orderPopup.gameObject.AddComponent<ExitClip>().animator = orderPopup.gameObject.AddComponent<Animator>();
        orderPopup.customerOrders = customerOrders;
        // ReceiptIcon1 to ReceiptIcon4 land at indices 0 to 3, which map to fields receiptIcon1 to
        // receiptIcon4.
        ReceiptIcon[] popupIcons = ReceiptIcons(orderPopup.gameObject);
        (orderPopup.receiptIcon1, orderPopup.receiptIcon2, orderPopup.receiptIcon3, orderPopup.receiptIcon4) = (popupIcons[0], popupIcons[1], popupIcons[2], popupIcons[3]);
        Button(orderPopup.gameObject, "ButtonClose", () => orderPopup.ButtonCancel());

        OrderCompletePopup complete = Popup<OrderCompletePopup>("OrderCompletePopup", false);
        complete.gameObject.AddComponent<ExitClip>().animator = complete.gameObject.AddComponent<Animator>();
        complete.upgradeTipJar = Catalog.Get<Upgrade>(CatalogKey.upgrade_tipjar);
        complete.customerOrders = customerOrders;
        Button(complete.gameObject, "ButtonClose", complete.ButtonCancel);

        // The receipt is awake from the start (its Awake hides the complete button) and then closed.
        OrderReceipt receipt = bakery.orderReceipt = Add<OrderReceipt>(Popups, "OrderReceipt");
        receipt.gameObject.AddComponent<ExitClip>().animator = receipt.gameObject.AddComponent<Animator>();
        receipt.gameObject.AddComponent<ClosedAtStart>();
        receipt.customerOrders = customerOrders;
        receipt.scrollDefault = scrollDefault;
        receipt.orderCompletePopup = complete;
        ReceiptIcon[] receiptIcons = ReceiptIcons(receipt.gameObject);
        (receipt.receiptIcon1, receipt.receiptIcon2, receipt.receiptIcon3, receipt.receiptIcon4) = (receiptIcons[0], receiptIcons[1], receiptIcons[2], receiptIcons[3]);
        Button completeButton = Button(receipt.gameObject, "CompleteOrder", receipt.CompleteOrder);
        completeButton.gameObject.AddComponent<BUTTON_CompleteOrder>();
        // Kept so the receipt can show or hide the complete button.
        receipt.objCompleteOrder = completeButton.gameObject;
        Button(receipt.gameObject, "CancelOrder", receipt.CancelOrder);

        // Placing hidden stock: the select-item popup lists it with the cookbook's recipe bars.
        POPUP_SelectItem select = Popup<POPUP_SelectItem>("POPUP_SelectItem", false);
        // BuildKitchen has already run, so Add finds the cookbook's RecipeBar template, click
        // listener included, and reuses it here.
        select.prefabRecipeBar = Prefab<RecipeBar>("RecipeBar").gameObject;
        // Made without an exit clip, so onExit hides the popup itself.
        select.onExit.AddPersistentListener(() => select.gameObject.SetActive(false));
        Button(select.gameObject, "ButtonClose", select.Exit);
        // Same precondition as the bakery controller: the GameController must already be on that
        // object.
        Obj(Controllers, "GameController").GetComponent<GameController>().popupSelectItem = select;

        // A shelf item, and its price.
        POPUP_ItemSelected itemSelected = slots.popupItemSelected = Popup<POPUP_ItemSelected>("POPUP_ItemSelected", true);
        itemSelected.stylePopupBG = itemSelected.gameObject.AddComponent<Style_PopupBG>();
        Button(itemSelected.gameObject, "ButtonPickUp", itemSelected.ButtonPressPickUp);
        Button(itemSelected.gameObject, "ButtonEditPrice", itemSelected.ButtonPressEditPrice);
        Button(itemSelected.gameObject, "ButtonClose", itemSelected.ClosePopup);

        POPUP_EditItemPrice editPrice = slots.popupEditItemPrice = Popup<POPUP_EditItemPrice>("POPUP_EditItemPrice", true);
        editPrice.stylePopupBG = editPrice.gameObject.AddComponent<Style_PopupBG>();
        Button(editPrice.gameObject, "ButtonClose", editPrice.ButtonClosePopup);
        ItemFinanceBar bar = editPrice.itemFinanceBar = Add<ItemFinanceBar>(editPrice.gameObject, "ItemFinanceBar");
        bar.upgradeRequiredForSellingXP = Catalog.Get<Upgrade>(CatalogKey.upgrade_class_business1);
        // The five price levels, from clearance to very high, map to images 1 to 5 in that order.
        bar.priceLevelButtonImage1 = Button(bar.gameObject, "ButtonClearance", bar.ButtonSetClearance).image;
        bar.priceLevelButtonImage2 = Button(bar.gameObject, "ButtonSale", bar.ButtonSetSale).image;
        bar.priceLevelButtonImage3 = Button(bar.gameObject, "ButtonNormal", bar.ButtonSetNormal).image;
        bar.priceLevelButtonImage4 = Button(bar.gameObject, "ButtonHigh", bar.ButtonSetHigh).image;
        bar.priceLevelButtonImage5 = Button(bar.gameObject, "ButtonVeryHigh", bar.ButtonSetVeryHigh).image;

        // Customers waiting, shown on the outside's door.
        UI_CustomersInQueueText badge = Add<UI_CustomersInQueueText>(Outside, "ScrollRect/content/Door/CustomersInQueue");
        badge.objNotify = Obj(badge.gameObject, "Notify");
        badge.notifyText = Add<TextMeshProUGUI>(badge.objNotify, "Count");
    }

    /// <summary>Four order lines: an icon with its check, cross and strike-through line.</summary>
    static ReceiptIcon[] ReceiptIcons(GameObject parent)
    {
        // Range(1, 4) yields 1, 2, 3 and 4. Add reuses existing children, so calling this twice on
        // the same parent returns the same four icons.
        return Enumerable.Range(1, 4).Select(i =>
        {
            ReceiptIcon icon = Add<ReceiptIcon>(parent, "ReceiptIcon" + i);
            icon.gameObject.AddComponent<Image>();
            icon.objCheck = Hidden(icon.gameObject, "Check");
            icon.objCross = Hidden(icon.gameObject, "Cross");
            icon.objLine = Hidden(icon.gameObject, "Line");
            return icon;
        }).ToArray();
    }
}
