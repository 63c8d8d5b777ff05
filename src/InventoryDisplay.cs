/*
 * Lists every item of the linked InventorySystem as panels in a scroll view, with one empty prefab
 * added after them. The list is rebuilt when enabled and on each inventory change; while
 * pauseInventoryUpdate is set, a change only sets needsUpdate, and Update rebuilds once the pause
 * is lifted.
 */
using DRAVEDEX;
using DRAVEDEX.Game.InventorySystem;
using UnityEngine;
using UnityEngine.UI;

public class InventoryDisplay : MonoBehaviour {

	[Header("Inventory")]
	public InventorySystem inventorySystem;

	[Header("Prefabs")]
	public GameObject prefabEmpty;
	public GameObject prefabInventoryItemPanel;

	[Header("UI")]
	public ScrollRect scrollRect;

	[HideInInspector]
	public bool pauseInventoryUpdate = false;
	private bool needsUpdate = false;

	void OnEnable () {

		LoadUI();
		inventorySystem.OnInventoryChange += OnInventoryChange;

	}

	void OnDisable () {

		inventorySystem.OnInventoryChange -= OnInventoryChange;

	}

	void ClearUI()
	{
		// Destroy runs at frame end, so old children still exist while LoadUI adds new ones in the
		// same frame.
		foreach (Transform child in scrollRect.content) {
			Destroy(child.gameObject);
		}
	}

	void LoadUI()
	{
		ClearUI();
		foreach (InventoryItem item in inventorySystem.inventory) {

			GameObject newInventoryItemPanel = Instantiate(prefabInventoryItemPanel, scrollRect.content);
			InventoryItemPanel ip = newInventoryItemPanel.GetComponent<InventoryItemPanel>();
			ip.Init(item, inventorySystem);

		}
		GameObject newEmpty = Instantiate(prefabEmpty, scrollRect.content);

	}

	public void OnInventoryChange()
	{
		if (pauseInventoryUpdate) {
			needsUpdate = true;
		} else {
			LoadUI();
		}

	}

	void Update()
	{
		if (!pauseInventoryUpdate && needsUpdate) {
			needsUpdate = false;
			LoadUI();
		}
	}

}
