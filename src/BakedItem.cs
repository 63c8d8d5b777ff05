/*
 * Defines a baked-good catalog asset whose progression and price markup are saved under integer
 * keys built from the item's hashName. RecipeLevel is the single stored progression value:
 * HowManyStars and IsRecipeUnlocked read it, and LevelUpRecipe raises it, saves, and updates
 * achievement stats. Pricing starts from getIngredientCost, which sums ingredient rate times
 * quantity over MainRecipe's steps, and getPriceWithMarkup, getExperience and
 * getEstimatedProfitPercent all build on that sum. The static helpers scan Catalog.GetAll to count
 * recipes and to pick a random recipe to unlock or upgrade next.
 */
using UnityEngine;
using DRAVEDEX.Game;
using DRAVEDEX.Data;
using System.Collections.Generic;
#pragma warning disable 108,414

[CreateAssetMenu(fileName = "BakedItem_", menuName = "New Item/Baked Item")]
public class BakedItem : SlotItem {
    /// <summary>
    /// The RecipeLevel setter clamps to this value, and NumberOfRecipes counts this many steps per
    /// recipe when it counts upgrade steps without unlockedOnly.
    /// </summary>
    public const int MAX_UPGRADE_STEPS = 3; //Default is 3

    [Header("Baked Item Data")]
    [Tooltip("Item Name used if blank")]
    [SerializeField] private string itemNameShort;
    
    /// <summary>
    /// Raw duration before paid-mode reductions; BakeTime subtracts from it, while the experience
    /// and bonus formulas read this raw field.
    /// </summary>
    [Tooltip("(Seconds)")]
    public int bakeTime = 300;
    public Categories category;

    /// <summary>
    /// Units per batch: TotalQuantity adds it for each oven baking this item, and
    /// getPriceWithMarkup with each set divides the batch price by it.
    /// </summary>
    public int makesQuantity = 1; // Should not be zero.

    [Header("Recipe")]
    public Recipe MainRecipe;

    /// <summary>
    /// Falls back to itemName when the short name is null or empty.
    /// </summary>
    public string ItemNameShort {
        get {
            if (string.IsNullOrEmpty(itemNameShort)) {
                return itemName;
            } else {
                return itemNameShort;
            }
        } 
    }

    public enum Categories {
        Undefined = 0,
        Cake,
        Cookie,
        Muffin,
        Cupcake,
        Donut,
        Bread,
        Pies,
        Specialty
    }

    /// <summary>
    /// Pies and Specialty count as premium; NumberOfRecipes skips them outside paid mode unless
    /// forceIncludePremium is set.
    /// </summary>
    public bool IsPremium {
        get {
            return (category == Categories.Pies || category == Categories.Specialty);
        }
    }

    /// <summary>
    /// The seasonal subclasses override this to return true.
    /// </summary>
    public virtual bool IsContentPackItem {
        get {
            return false;
        }
    }

    /// <summary>
    /// In paid mode 120 seconds come off bakeTime, and 30 more when BLOCK_ADS is set, so 300
    /// becomes 180 or 150. A result at or below zero is logged as an error and still returned.
    /// </summary>
    public int BakeTime {
		get {
            if (GameController.PAID_VERSION_MODE) {
                int s = bakeTime - 120;

                if (GameController.BLOCK_ADS) {
                    s -= 30;
                }

                if (s <= 0) {
                    Debug.LogError("BakeTime - PAID_MODE_BAKING_REDUCTION_SECONDS => should not be less than or equal to zero!");
                }
                return s;
            } else {
                return bakeTime;
            }
        }
	}

	/// <summary>
	/// Adds the counts in the visible and hidden bakery inventories, then a full batch of
	/// makesQuantity for each oven whose BakingItem has the same hashName.
	/// </summary>
	public int TotalQuantity {
		get {
            int q = 0;
            q += Inventory.Bakery.Count(hashName);
            q += Inventory.BakeryHidden.Count(hashName);
            foreach (Oven oven in KitchenController.SharedInstance.ovens) {
                if (oven.BakingItem != null && oven.BakingItem.hashName == hashName) {
                    q += oven.BakingItem.makesQuantity;
                }
            }
            return q;
        }
	}
    
    /// <summary>
    /// A recipe is unlocked once it has at least one star, that is, once RecipeLevel is above zero.
    /// </summary>
    public bool IsRecipeUnlocked => (HowManyStars > 0);

    /// <summary>
    /// Stored under "RecipeLevel_" plus hashName; a missing key reads as 0.
    /// </summary>
    public int RecipeLevel {
        get {
            return DataController.GetInt("RecipeLevel_" + hashName, 0);
        }
		set {
            int v = value;
            // Values above MAX_UPGRADE_STEPS are clamped, so incrementing from 3 stores 3 again.
            if (v > MAX_UPGRADE_STEPS) {
                v = MAX_UPGRADE_STEPS;
            }
            // Zero removes the key instead of storing it; the getter's default of 0 gives the same
            // reading.
            if (v == 0) {
                DataController.RemoveInt("RecipeLevel_" + hashName);
            } else {
                DataController.SetInt("RecipeLevel_" + hashName, v);
            }
        }
	}

	/// <summary>
	/// Increments through the clamping setter and saves the data store, then adds one to the
	/// achievement star counter and saves the achievement stats.
	/// </summary>
	public void LevelUpRecipe() {
        RecipeLevel++;
        DataController.Save();
        Achievements.Instance.numberOfStarsUnlocked += 1;
        Achievements.Instance.SaveStats();
    }

    public int HowManyStars {
        get {
            return RecipeLevel;
        }
    }

    /// <summary>
    /// Base EXP and per-upgrade increment depend on stars: 25 and 5 below 2 stars, 50 and 10 at 2,
    /// 75 and 15 at 3 or more. Baking rather than selling adds 25 to the base.
    /// </summary>
    public virtual int getExperience(bool forSelling = false) {
        int stars = HowManyStars;
        float baseExperience = 25; // EXP added for manufacturing a batch.
        float experienceIncrement = 5; // EXP variance added for each baking upgrade.

        if (stars >= 3) {
            baseExperience = 75;
            experienceIncrement = 15;
        } else if (stars >= 2) {
            baseExperience = 50;
            experienceIncrement = 10;
        }

        if (!forSelling) {
            baseExperience += 25; // Extra EXP added for manufacturing and not immediately selling.
        }

        float experienceBonus = 0;

        // Each unlocked upgrade with id prefix plus 1 to 15 adds one increment; the selling path
        // counts business upgrades and the baking path counts baking upgrades.
        string sCat = forSelling ? "upgrade_class_business" : "upgrade_class_baking"; //Affects green/business upgrades differently.
        int upgradeCountMax = 15; //Increase this if we put more than 15 baking upgrades into the shop!
        for (int i = 1; i <= upgradeCountMax; i++) {
            Upgrade u1 = Catalog.Get<Upgrade>(sCat + i.ToString());
            if (u1 != null && u1.isUnlocked) {
                experienceBonus += experienceIncrement;
            }
        }
        if (forSelling && experienceBonus <= 0) {
            return 0; //No Experience if we do not have Business Technology upgrades.
        }
        // bakeTime / 60 is integer division, so 330 seconds counts as 5. Example: 2 stars, baking,
        // 3 upgrades, cost 4.00, bakeTime 300 gives 75 + 30 + 4 + 5 = 114.
        return Mathf.RoundToInt(baseExperience + experienceBonus + getIngredientCost().getMoneyValue() + bakeTime / 60);
    }

    /// <summary>
    /// Base items grant no bonus currency; the seasonal subclasses override this.
    /// </summary>
    public virtual int getBonusCurrencyCredits(bool forSelling = false) {
        return 0;
    }

    /// <summary>
    /// A player-chosen price level. PriceMarkupValue maps each level to an offset that is added to
    /// the star-based markup rate.
    /// </summary>
    public enum PriceMarkup {
        Undefined = 0,
        Clearance,
        Sale,
        Normal,
        High,
        VeryHigh
    }

    /// <summary>
    /// Cached markup; Undefined (0) means not loaded yet, so the getter reads the store on first
    /// access.
    /// </summary>
    PriceMarkup _currentPriceMarkup;
    public PriceMarkup CurrentPriceMarkup {
        get {
            if (_currentPriceMarkup == PriceMarkup.Undefined) {
                // A missing key defaults to Normal.
                _currentPriceMarkup = (PriceMarkup)DataController.GetInt("PriceMarkup_" + hashName, (int)PriceMarkup.Normal);
            }
			return _currentPriceMarkup;
		}
		set {
            // The setter writes the store and the cache together, so later reads skip the store.
            DataController.SetInt("PriceMarkup_" + hashName, (int)value);
            _currentPriceMarkup = value;
        }
	}

	/// <summary>
	/// Clearance and VeryHigh shift the rate by 0.3, Sale and High by 0.15. Any other value,
	/// including Undefined, logs a warning and adds nothing.
	/// </summary>
	float PriceMarkupValue {
		get {
            switch (CurrentPriceMarkup) {
                case PriceMarkup.Clearance: return -0.3f;
                case PriceMarkup.Sale: return -0.15f;
                case PriceMarkup.Normal: return 0f;
                case PriceMarkup.High: return 0.15f;
                case PriceMarkup.VeryHigh: return 0.3f;
                default:
                    Debug.LogWarning("Invalid PriceMarkup! (" + itemName + ")");
                    return 0;
			}
		}
	}

    /// <summary>
    /// Divides by quantity, then rounds to the nearest 0.05 by scaling by 20: 7.30 over 3 is 2.433,
    /// times 20 is 48.67, which rounds to 49 and gives 2.45.
    /// </summary>
    Money Round5Cents(Money money, float quantity = 1) {
		return new Money(Mathf.Round(money.getMoneyValue()/quantity*20)/20f);
    }

    /// <summary>
    /// Passes 0.4, 0.6 or 0.8 to increaseByPercent for 1, 2 or 3+ stars, each shifted by the markup
    /// offset unless ignoreCustomMarkup is set. For example, 2 stars on Sale passes 0.6 - 0.15 =
    /// 0.45. Zero stars leaves the bare ingredient cost, and -1 means the item's current stars.
    /// </summary>
    public Money getPriceWithMarkup(bool each = false, int stars = -1, bool ignoreCustomMarkup = false) {
        if (stars == -1) {
            stars = HowManyStars;
        }

        Money GPS = getIngredientCost();
        if (stars >= 3) {
            GPS.increaseByPercent(0.8f + (ignoreCustomMarkup ? 0 : PriceMarkupValue));
        } else if (stars == 2) {
            GPS.increaseByPercent(0.6f + (ignoreCustomMarkup ? 0 : PriceMarkupValue));
        } else if (stars == 1) {
            GPS.increaseByPercent(0.4f + (ignoreCustomMarkup ? 0 : PriceMarkupValue));
        }

        // With each set, the batch price is split over makesQuantity and rounded to 5 cents.
        if (each) {
            GPS = Round5Cents(GPS, makesQuantity);
        }
        return GPS;
    }

    /// <summary>
    /// Adds regularRate times step quantity for each recipe step; steps without an ingredient add
    /// nothing.
    /// </summary>
    public Money getIngredientCost() {
        Money cost = new Money(0,0);
        foreach (RecipeStep step in MainRecipe.recipeSteps) {
            if (step.ingredient != null) {
                cost.addMoney(step.ingredient.regularRate * step.quantity);
            }
        }
        return cost;
    }

    /// <summary>
    /// Margin of the current marked-up batch price over ingredient cost: a price of 14.50 on a cost
    /// of 10.00 gives 0.45, or 45 with multiplyBy100.
    /// </summary>
    public float getEstimatedProfitPercent(bool multiplyBy100 = false) {
        Money cost = getIngredientCost();
        float margin = (getPriceWithMarkup().getMoneyValue() - cost.getMoneyValue()) / cost.getMoneyValue();
        if (multiplyBy100) {
            return margin*100;
        }
        return margin;
    }

    /// <summary>
    /// Delegates to the generic overload with T = BakedItem.
    /// </summary>
    public static int NumberOfRecipes(Categories category = Categories.Undefined, bool unlockedOnly = false, bool includeUpgradeSteps = false, bool forceIncludePremium = false) {
		return NumberOfRecipes<BakedItem>(category, unlockedOnly, includeUpgradeSteps, forceIncludePremium);
	}

    /// <summary>
    /// Premium items count only in paid mode or with forceIncludePremium, and Undefined matches
    /// every category. A match adds 1, or MAX_UPGRADE_STEPS with includeUpgradeSteps. With
    /// unlockedOnly, locked items add nothing and includeUpgradeSteps adds current stars instead,
    /// so items at 1 and 3 stars plus a locked one give 4.
    /// </summary>
    public static int NumberOfRecipes<T>(Categories category = Categories.Undefined, bool unlockedOnly = false, bool includeUpgradeSteps = false, bool forceIncludePremium = false) where T : BakedItem {
        int count = 0;
        Categories categoryAsc = category;
        foreach (T item in Catalog.GetAll<T>()) {
			if (GameController.PAID_VERSION_MODE || forceIncludePremium || !item.IsPremium) {
				if (categoryAsc == Categories.Undefined) {
					if (!unlockedOnly) {
						if (includeUpgradeSteps) {
							count += MAX_UPGRADE_STEPS;
						} else {
							count += 1;
						}
					} else if (item.IsRecipeUnlocked) {
						if (includeUpgradeSteps) {
							count += item.HowManyStars;
						} else {
							count += 1;
						}
					}
				} else if (category == item.category) {
					if (!unlockedOnly) {
						if (includeUpgradeSteps) {
							count += MAX_UPGRADE_STEPS;
						} else {
							count += 1;
						}
					} else if (item.IsRecipeUnlocked) {
						if (includeUpgradeSteps) {
							count += item.HowManyStars;
						} else {
							count += 1;
						}
					}
				}
			}
		}
        return count;
    }

    /// <summary>
    /// Gathers the non-null T items in the category, or all of them for Undefined, then draws items
    /// at random up to 501 times. A locked item is returned at once. 3-star items are never
    /// returned, and null comes back with a warning when the list is empty or no draw qualifies.
    /// </summary>
    public static BakedItem GetNextRecipeUpgrade<T>(Categories category = Categories.Undefined) where T : BakedItem {
        BakedItem itemToReturn = null;

        List<BakedItem> items = new List<BakedItem>();

        foreach (T item in Catalog.GetAll<T>()) {
            if (category == Categories.Undefined) {
                if (item != null) {
                    items.Add(item);
                }
            } else if (category == item.category) {
                if (item != null) {
                    items.Add(item);
                }
            }
        }
        if (items.Count <= 0) {
            Debug.LogWarning("No items in category! (" + category.ToString() + ")");
            return null;
        }

        int incrementWatchdog = 0;
        do {
            BakedItem picked_item = items[Random.Range(0, items.Count)];
            if (!picked_item.IsRecipeUnlocked) { //Recipe has not been unlocked.
                itemToReturn = picked_item;
                break;
            } else {
                int stars = picked_item.HowManyStars;
                if (stars == 1) { //We want to avoid cases where the player has all 2* crafts, but we end up continously adding 1* crafts.
                    // Premium recipes are counted, as they are in the items list.
                    if ((float)NumberOfRecipes<T>(category, true, false, true)/items.Count >= 0.5f) { //At least half of the category items have been unlocked.
                        itemToReturn = picked_item;
                        break;
                    }
                    
                } else if (stars == 2) {
                    // Counts items at 2 or more stars over the whole candidate list. For example,
                    // 2 of 5 is 0.4, so this draw is rejected and another one is tried.
                    int twoStarsCount = 0;
                    foreach (BakedItem item in items) {
                        if (item.HowManyStars >= 2) {
                            twoStarsCount++;
                        }
                    }
                    if ((float)twoStarsCount/items.Count >= 0.5f) {
                        itemToReturn = picked_item;
                        break;
                    }
                }
            }
            incrementWatchdog++;
        } while (incrementWatchdog <= 500);
        if (itemToReturn == null) {
            Debug.LogWarning("Unable to find applicable new recipe to unlock or upgrade!");
        }
        return itemToReturn;
    }
}
