/*
 * Marks Christmas content-pack baked items. While the active content pack is the Christmas DLC,
 * base experience is halved and rounded, and bonus currency credits are paid. With another pack or
 * none active, experience is unchanged and no credits are given.
 */
using UnityEngine;
using DRAVEDEX.Game;
#pragma warning disable 108,414

[CreateAssetMenu(fileName = "ChristmasItem_", menuName = "New Item/BakedItem_Christmas")]
public class BakedItem_Christmas : BakedItem {
    public override bool IsContentPackItem {
        get {
            return true;
        }
    }

    public override int getExperience(bool forSelling = false) {
        int experience = base.getExperience(forSelling);
        if (ContentPackController.SharedInstance.ActivePack != null && 
            ContentPackController.SharedInstance.ActivePack.product == ContentPackController.DLC.Christmas) {
            experience = Mathf.RoundToInt(experience * 0.5f);
        }
        return experience;
    }

    public override int getBonusCurrencyCredits(bool forSelling = false) {
        if (ContentPackController.SharedInstance.ActivePack != null &&
            ContentPackController.SharedInstance.ActivePack.product == ContentPackController.DLC.Christmas) {

            int stars = HowManyStars;
            float baseValue = 50;
            if (stars >= 3) {
                baseValue = 150;
            } else if (stars >= 2) {
                baseValue = 100;
            }
            // Example: 2 stars, cost 4.00, bakeTime 300 gives 100 + 4 + 5 = 109; forSelling has no
            // effect here.
            return Mathf.RoundToInt(baseValue + getIngredientCost().getMoneyValue() + bakeTime / 60);
        }
        return 0;
    }
}
