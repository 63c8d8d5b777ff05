/*
 * Snack catalog asset whose per-unit sell price is derived from restockPrice and
 * inventoryStackLimit. SellPrice copies the restock price and passes 0.25 to increaseByPercent. It
 * then splits the result over the stack limit and rounds to the nearest 0.05. The two description
 * strings format that price.
 */
using UnityEngine;
using DRAVEDEX.Game;
#pragma warning disable 108,414

[CreateAssetMenu(fileName = "SnackItem_", menuName = "New Item/Snack Item")]
public class SnackItem : SlotItem {
    [Header("Snack Item Data")]
    [Tooltip("Item Name used if blank")]
    [SerializeField] private string itemNameShort;

    public Money restockPrice;

    public int minLevel = 1;

	public string snackDesc => "Sells for " + SellPrice.getMoneyString(true, 100) + " each";
    public string snackDescFormatted => "Sells for <color=#42BA32><size=130%>" + SellPrice.getMoneyString(true, 100) + "</size></color> each";

    public string ItemNameShort {
        get {
            if (string.IsNullOrEmpty(itemNameShort)) {
                return itemName;
            } else {
                return itemNameShort;
            }
        }
    }

    public Money SellPrice {
		get {
            Money highestPrice = new Money(restockPrice.dollars, restockPrice.cents);
            highestPrice.increaseByPercent(0.25f);
            
            // For example, a raised price of 15.00 over 20 units is 0.75 per unit; 0.7333 would
            // also round to 0.75.
            float retailPrice = highestPrice.getMoneyValue() / inventoryStackLimit;
            retailPrice = Mathf.Round(retailPrice*20)/20f; //Round to specific cents... Rounding math is: Mathf.Round(money.getMoneyValue()/quantity*20)/20f.
            Money ret = new Money(0, 0);
            ret.addMoney(retailPrice);
            return ret;
        }
	}

	/// <summary>
	/// Refund for returned units at the per-unit restock cost, with no markup or 5-cent rounding.
	/// </summary>
	public Money GetReturnStockValue(int quantity) {
        return new Money(restockPrice.getMoneyValue() / inventoryStackLimit * quantity);
	}
}
