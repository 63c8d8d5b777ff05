using DRAVEDEX.Game.InventorySystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Init is called once per item from InventoryDisplay.LoadUI.
/// </summary>
public class InventoryItemPanel : MonoBehaviour {

	// Use this for initialization
	public void Init (InventoryItem ii, InventorySystem inventorySystem) {
		
	}

}
