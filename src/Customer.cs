using System.Collections.Generic;
using UnityEngine;
using DRAVEDEX.Game;
using DRAVEDEX.Game.InventorySystem;

/// <summary>
/// A customer in the bakery's line, with their order and the tip they leave. Made by
/// BakeryController; pressing the one at the counter shows their order.
/// </summary>
public class Customer : MonoBehaviour
{
    [HideInInspector]
    public string customerName = "";
    [HideInInspector]
    public List<InventoryItem> order = new List<InventoryItem>();
    [HideInInspector]
    public Money tip = new Money(0, 0);

    public void ButtonPress()
    {
        if (transform.GetSiblingIndex() == 0 && customerName != "")
        {
            BakeryController.SharedInstance.orderPopup.NewOrder(this);
        }
    }

    /// <summary>
    /// Leaves the line; the next customer steps up to the counter.
    /// </summary>
    public void FinishOrder()
    {
        Debug.Log("Customer " + customerName + " left");
        customerName = "";
        BakeryController.SharedInstance.customersInQueue--;
        Destroy(gameObject);
    }
}
