/*
 * Item data with a slot type and the prefab used for its bakery slot.
 */
using UnityEngine;
using DRAVEDEX.Game;
#pragma warning disable 108,414

public class SlotItem : ItemData {
	[Header("Slot Item")]
	public Slot.SlotType slotType;

    public GameObject prefabBakerySlotObject;
}
