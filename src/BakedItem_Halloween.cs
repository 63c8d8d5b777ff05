/*
 * Marks Halloween content-pack baked items. While the active pack is the Halloween DLC, inherited
 * experience is halved and rounded and bonus credits are granted. Otherwise experience passes
 * through unchanged and credits are 0.
 */
using UnityEngine;
using DRAVEDEX.Game;
#pragma warning disable 108,414

[CreateAssetMenu(fileName = "HalloweenItem_", menuName = "New Item/BakedItem_Halloween")]
public class BakedItem_Halloween : BakedItem {
    public override bool IsContentPackItem {
        get {
            return true;
        }
    }

    public override int getExperience(bool forSelling = false) {
        int experience = base.getExperience(forSelling);
        if (ContentPackController.SharedInstance.ActivePack != null && 
            ContentPackController.SharedInstance.ActivePack.product == ContentPackController.DLC.Halloween) {
            experience = Mathf.RoundToInt(experience * 0.5f);
        }
        return experience;
    }

    public override int getBonusCurrencyCredits(bool forSelling = false) {
        if (ContentPackController.SharedInstance.ActivePack != null &&
            ContentPackController.SharedInstance.ActivePack.product == ContentPackController.DLC.Halloween) {

            int stars = HowManyStars;
            float baseValue = 50;
            if (stars >= 3) {
                baseValue = 150;
            } else if (stars >= 2) {
                baseValue = 100;
            }
            // Bonus base is 50, 100 at 2 stars and 150 at 3 or more; 3 stars, cost 2.50, bakeTime
            // 600 gives 150 + 2.5 + 10, which rounds to 162.
            return Mathf.RoundToInt(baseValue + getIngredientCost().getMoneyValue() + bakeTime / 60);
        }
        return 0;
    }
}
