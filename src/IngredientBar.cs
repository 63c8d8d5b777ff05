/*
 * Shows one recipe ingredient: the needed amount and its name, the amount held in the pantry, a
 * check or a cross, and two fill bars comparing the two. CreateQuantityString formats a count of
 * 1/divisor parts as a fraction or a mixed number with singular or plural units. ButtonPress opens
 * the ingredient shop for this item.
 */
using DRAVEDEX.Game.InventorySystem;
using UnityEngine;
using UnityEngine.UI;

public class IngredientBar : MonoBehaviour {

    public Sprite spriteProgressNotEnough;
    public Sprite spriteProgressNormal;
	public Text ingredientNameText;
	public Image icon;
    public GameObject objCross;
    public GameObject objCheck;
    public Image progressBarTotalQuantity;
    public Image progressBarQuantityNeeded;
    public Text quantityText;
    private IngredientItem currentIngredientItem;

    public static string CreateQuantityString(int quantity, IngredientItem ingredientItem) {
        string text = "";
        // The quantity in whole units, e.g. 6 parts with divisor 4 is 1.5.
        float amount = ((float)quantity / ingredientItem.divisor);
        // Amounts strictly between 0 and 1 are written as a plain fraction.
        if (amount < 1 && amount > 0 && ingredientItem.divisor > 1) {
            if(quantity == 1) {
                text += "1/" + ingredientItem.divisor.ToString() + " " + ingredientItem.measureSuffixSingular;
            } else if(quantity == 2 && ingredientItem.divisor % 2 == 0){
                // Two parts of an even divisor are written as the halved fraction, e.g. 2 with
                // divisor 4 reads "1/2".
                text += "1/" + (ingredientItem.divisor / 2).ToString() + " " + ingredientItem.measureSuffixSingular;
            } else {
                text += quantity.ToString() + "/" + ingredientItem.divisor.ToString() + " " + ingredientItem.measureSuffixPlural;
            }

        } else {
            // Mixed-number path, e.g. 6 with divisor 4: whole part "1", remainder 2 halves to " +
            // 1/2", and 1.5 takes the plural suffix, giving "1 + 1/2" plus the plural.
            float remainder = quantity % ingredientItem.divisor;

            if(quantity / ingredientItem.divisor > 0) {
                text += (quantity / ingredientItem.divisor).ToString();
            } else if (remainder == 0) { //whole number, but no divisors give whole ingredient
                // A quantity of 0 prints "0", and because its amount is not above 0 it takes the
                // plural suffix.
                text += "0";
            }

            if (remainder > 0) {
                if(text != "") {
                    text += " +";
                }
                if(remainder == 2 && ingredientItem.divisor % 2 == 0) {
                    text += " " + (remainder / 2).ToString() + "/" + (ingredientItem.divisor / 2).ToString();
                } else {
                    text += " " + remainder.ToString() + "/" + ingredientItem.divisor.ToString();
                }
                
            }

            // Exactly one whole unit takes the singular suffix.
            if (amount <= 1 && amount > 0) {
                text += " " + ingredientItem.measureSuffixSingular;
            } else {
                text += " " + ingredientItem.measureSuffixPlural;
            }
        }
		return text;
	}

    public void Init(IngredientItem ingredientItem, int quantityNeeded)
    {
        currentIngredientItem = ingredientItem;
		icon.sprite = ingredientItem.icon;
        ingredientNameText.text = CreateQuantityString(quantityNeeded, ingredientItem) + " " + ingredientItem.itemName;

        InventoryItem invItem = new InventoryItem();
        invItem.itemHash = ingredientItem.hashName;
        int itemQuantity = Inventory.Pantry.Count(invItem);
        quantityText.text = "You have " + CreateQuantityString(itemQuantity, ingredientItem);

        if (itemQuantity >= quantityNeeded)
        {
            objCheck.SetActive(true);
            objCross.SetActive(false);
            progressBarTotalQuantity.fillAmount = 1;

            progressBarQuantityNeeded.sprite = spriteProgressNormal;
            // With enough stock, this bar shows the share the recipe uses, e.g. needing 2 of 8
            // fills 0.25; the 0.02 floor keeps a tiny share visible.
            progressBarQuantityNeeded.fillAmount = ((float)quantityNeeded / itemQuantity);
            if(progressBarQuantityNeeded.fillAmount < 0.02f) {
                progressBarQuantityNeeded.fillAmount = 0.02f;
            }
        }
        else
        {
            objCheck.SetActive(false);
            objCross.SetActive(true);
            progressBarTotalQuantity.fillAmount = 0;

            progressBarQuantityNeeded.sprite = spriteProgressNotEnough;
            // Without enough stock, it shows how much of the need is covered, e.g. holding 1 of 4
            // needed fills 0.25.
            progressBarQuantityNeeded.fillAmount = ((float)itemQuantity / quantityNeeded);
        }
	}

	public void ButtonPress()
	{
		GameController.SharedInstance.ingredientShop.gameObject.SetActive(true);
		GameController.SharedInstance.ingredientShop.Init(currentIngredientItem);
        POPUP_CookBook.ui_update_code++;
	}
}
