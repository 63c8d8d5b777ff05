/*
 * Fills one inventory row with the item's icon, name and quantity, the quantity formatted with
 * group separators, e.g. x1,234.
 */
using DRAVEDEX.Game.InventorySystem;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemPanel : MonoBehaviour {

	public Image icon;
	public Text nameText;
	public Text quantityText;

	// Use this for initialization
	public void Init (InventoryItem ii, InventorySystem inventorySystem) {
		icon.sprite = ii.GetItem<ItemData>().icon;
		nameText.text = ii.name;
		quantityText.text = "x" + ii.quantity.ToString("N0");
	}

}
