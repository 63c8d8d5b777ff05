using UnityEngine;
using DRAVEDEX.Game;
#pragma warning disable 108,414

[CreateAssetMenu(fileName = "IngredientItem_", menuName = "New Item/Ingredient")]
public class IngredientItem : ItemData {
    [Header("Ingredient Item Data")]
	public int divisor = 1; // Affects displayed item cost. (e.g. 5 for the amount of whole eggs generally found in a carton)
    public string measureSuffixSingular = "CUP";
	public string measureSuffixPlural = "CUPS"; // Singular and plural can be the same, if there is no need to differentiate (E.g. Just remove the "S").
    
    #region Buying Options
	[Header("Regular")]
    public float regularRate;
	public string regularOptionName = "5LB BAG";
	/// <summary>
	/// Gold and platinum default to 4× and 10× this quantity.
	/// </summary>
	public int regularOptionQuantity = 17;
	[Header("Gold")]
    public float goldRate;
	public string goldOptionName = "20LB BAG";
	public int goldOptionQuantity = 68;
	[Header("Platinum")]
    public float platinumRate;
	public string platinumOptionName = "50LB BAG";
	public int platinumOptionQuantity = 170;
	#endregion

	/// <summary>
	/// Cost is rate × quantity × divisor, e.g. 0.50 × 2 × 5 gives 5.00.
	/// </summary>
	public Money GetMoneyValue(int quantity, float rate) {
		Money returnMoney = new Money(0, 0);
		returnMoney.addMoney(rate * quantity * divisor);
		return returnMoney;
	}
}
