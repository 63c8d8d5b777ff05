/*
 * Shows a customer's order as up to four receipt icons with quantities, each marked by whether the
 * needed stock is in inventory. NewOrder resets and fills the slots, then activates the popup, and
 * while it is active Update keeps the customer-orders panel hidden. ButtonCancel plays the exit
 * animation and records whether that panel should stay hidden once the popup is disabled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class OrderPopup : MonoBehaviour
{
    public TextMeshProUGUI customerName;
    public ReceiptIcon receiptIcon1;
    public ReceiptIcon receiptIcon2;
    public ReceiptIcon receiptIcon3;
    public ReceiptIcon receiptIcon4;
    public Text quantityText1;
    public Text quantityText2;
    public Text quantityText3;
    public Text quantityText4;
    public Animator customerOrders;

    /// <summary>
    /// When true, OnDisable leaves the customer-orders panel hidden; OnEnable clears this flag each
    /// time the popup is shown.
    /// </summary>
    bool suppressOrders;

    void OnEnable()
    {
        suppressOrders = false;
    }

    void OnDisable()
    {
        if (suppressOrders == false)
        {
            customerOrders.gameObject.SetActive(true);
            customerOrders.SetBool("Show", true);
        }
    }

    public void NewOrder(Customer customer)
    {
        customerName.text = customer.customerName;
        // All slots start hidden, so a short order shows no leftovers from a longer one.
        receiptIcon1.gameObject.SetActive(false);
        receiptIcon2.gameObject.SetActive(false);
        receiptIcon3.gameObject.SetActive(false);
        receiptIcon4.gameObject.SetActive(false);
        quantityText1.gameObject.SetActive(false);
        quantityText2.gameObject.SetActive(false);
        quantityText3.gameObject.SetActive(false);
        quantityText4.gameObject.SetActive(false);

        int itemNumber = 0;
        foreach(DRAVEDEX.Game.InventorySystem.InventoryItem inventoryItem in customer.order)
        {
            bool orderReady = false;

            BakedItem bakedItem = inventoryItem.item as BakedItem;
            SnackItem snackItem = inventoryItem.item as SnackItem;
            // Baked items are checked against the bakery inventory, and snack items against the
            // snack inventory.
            if(bakedItem != null)
            {
                orderReady = Inventory.Bakery.Has(inventoryItem);
            }
            else if(snackItem != null)
            {
                orderReady = Inventory.Snacks.Has(inventoryItem);
            }
            else
            {
                Debug.LogWarning("Unidentified Item!");
                // Skipped before itemNumber increases, so the item uses no slot and later items
                // move up.
                continue;
            }


            // Only positions 0 to 3 have slots. A fifth or later item falls through every branch
            // and is not shown, though itemNumber still grows.
            if (itemNumber == 0)
            {
                receiptIcon1.gameObject.SetActive(true);
                receiptIcon1.SetIcon(inventoryItem.GetItem<ItemData>().icon, orderReady, !orderReady);
                // The quantity shows only above one, as in "3x"; a single item gets an empty
                // label, but the label object is still enabled.
                if (inventoryItem.quantity > 1)
                {
                    quantityText1.text = inventoryItem.quantity.ToString() + "x";
                }
                else
                {
                    quantityText1.text = "";
                }
                quantityText1.gameObject.SetActive(true);
            }
            else if (itemNumber == 1)
            {
                receiptIcon2.gameObject.SetActive(true);
                receiptIcon2.SetIcon(inventoryItem.GetItem<ItemData>().icon, orderReady, !orderReady);
                if (inventoryItem.quantity > 1)
                {
                    quantityText2.text = inventoryItem.quantity.ToString() + "x";
                }
                else
                {
                    quantityText2.text = "";
                }
                quantityText2.gameObject.SetActive(true);
            }
            else if (itemNumber == 2)
            {
                receiptIcon3.gameObject.SetActive(true);
                receiptIcon3.SetIcon(inventoryItem.GetItem<ItemData>().icon, orderReady, !orderReady);
                if (inventoryItem.quantity > 1)
                {
                    quantityText3.text = inventoryItem.quantity.ToString() + "x";
                }
                else
                {
                    quantityText3.text = "";
                }
                quantityText3.gameObject.SetActive(true);
            }
            else if (itemNumber == 3)
            {
                receiptIcon4.gameObject.SetActive(true);
                receiptIcon4.SetIcon(inventoryItem.GetItem<ItemData>().icon, orderReady, !orderReady);
                if (inventoryItem.quantity > 1)
                {
                    quantityText4.text = inventoryItem.quantity.ToString() + "x";
                }
                else
                {
                    quantityText4.text = "";
                }
                quantityText4.gameObject.SetActive(true);
            }
            itemNumber += 1;
        }

        gameObject.SetActive(true);
    }

    void Update()
    {
        // While both objects are active, Show is cleared and Hide is triggered again each frame
        // until the panel's object becomes inactive.
        if (gameObject.activeInHierarchy && customerOrders.gameObject.activeInHierarchy)
        {
            customerOrders.SetBool("Show", false);
            customerOrders.SetTrigger("Hide");
        }
    }

    public void ButtonCancel(bool _suppressOrders = false)
    {
        // This defaults to false, so a plain cancel lets OnDisable show the customer-orders panel
        // again.
        suppressOrders = _suppressOrders;
        GetComponent<Animator>().SetTrigger("Exit");
    }
}
