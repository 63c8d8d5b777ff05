/*
 * Drives the bakery level and XP display and the popups that follow a level-up. It refreshes the
 * text and bar from playerLevel events. Choosing a category in SelectRecipeCategory levels up a
 * recipe, and the new-recipe popup appears one second later. Closing that popup goes through
 * HideNewRecipe, which announces upgrades that open at exactly the current level, then snacks.
 * Further entry points are a paid catch-up unlock of 250 at max level and XP bar popups that point
 * the player to content packs or Premium.
 */
using System.Collections;
using DRAVEDEX.Game;
using DRAVEDEX.Data;
using DRAVEDEX.UI;
using DRAVEDEX.UI.PopupManagerSystem;
using DRAVEDEX.UI.Survey;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Level : MonoBehaviour
{
	[Header("UI")]
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI xpText;
	public Image xpBar;

	[Header("Popups")]
	public GameObject Popup_LevelUp;
	public GameObject Popup_NewRecipe;
	/// <summary>
	/// These sprites appear in the Premium Required popup when Pies or Specialty is picked without
	/// the paid version.
	/// </summary>
	public Sprite premiumCategoryPie;
	public Sprite premiumCategorySpecialty;

	[Header("References")]
	public Upgrade upgradeSnackFridge;
	public Upgrade upgradeSnackBasket;

	private void Start ()
	{
		// Both displays are refreshed a second time 0.01 s after Start, on top of the refresh
		// already done in OnEnable.
		StartCoroutine( DelayedInit() );
	}

	void OnEnable ()
	{
		// listen to level changes
		PlayerDataController.SharedInstance.playerLevel.OnExperienceChange += UpdateUI_XP;
		// Each subscription here has a matching removal in OnDisable. Because DisplayLevelUp
		// listens to OnLevelChange, every level change opens the level-up popup.
		PlayerDataController.SharedInstance.playerLevel.OnLevelChange += UpdateUI_LEVEL;
		PlayerDataController.SharedInstance.playerLevel.OnLevelChange += DisplayLevelUp;

		// update UI
		UpdateUI_XP();
		UpdateUI_LEVEL();
	}

	void OnDisable ()
	{
		// Unsubscribing is skipped when the shared controller is no longer there.
		if (PlayerDataController.SharedInstance != null) {
			PlayerDataController.SharedInstance.playerLevel.OnExperienceChange -= UpdateUI_XP;
			PlayerDataController.SharedInstance.playerLevel.OnLevelChange -= UpdateUI_LEVEL;
			PlayerDataController.SharedInstance.playerLevel.OnLevelChange -= DisplayLevelUp;
		}
	}

	/// <summary>
	/// The int parameter is ignored. It exists so the method can subscribe to OnExperienceChange.
	/// </summary>
	void UpdateUI_XP (int xp = 0)
	{
		// "N0" adds group separators and drops decimals, giving text such as "1,250 / 2,000".
		xpText.text = PlayerDataController.SharedInstance.playerLevel.experience.ToString( "N0" ) + " / " + PlayerDataController.SharedInstance.playerLevel.xpCap().ToString( "N0" );
		xpBar.fillAmount = PlayerDataController.SharedInstance.playerLevel.xpPercent();
		PlayerDataController.SharedInstance.TriggerSave();
	}

	/// <summary>
	/// At max level the XP text and bar are overwritten. Below it, UpdateUI_XP runs, which also
	/// triggers a save, so that path asks for two saves.
	/// </summary>
	void UpdateUI_LEVEL ()
	{
		levelText.text = PlayerDataController.SharedInstance.playerLevel.level.ToString();

		// if maxed out
		if (PlayerDataController.SharedInstance.playerLevel.isMaxLevel()) {
			// overwrite
			xpText.text = "MAX LEVEL";
			xpBar.fillAmount = 1;
		} else {
			// update xp too
			UpdateUI_XP();
		}

		PlayerDataController.SharedInstance.TriggerSave();

		// update indicators!
		GuideIndicator.UpdateAllIndicators();
	}

	IEnumerator DelayedInit ()
	{
		// wait a moment
		yield return new WaitForSeconds( 0.01f );

		// update UI
		UpdateUI_XP();
		UpdateUI_LEVEL();
	}

	public void DisplayLevelUp ()
	{
		Popup_LevelUp.SetActive( true );

		// Level data is sent to the server only when the GameController flag allows it and the
		// game is outside the editor.
		if (GameController.SEND_LEVEL_DATA_TO_SERVER && !Application.isEditor) {
			GameController.SharedInstance.SubmitLevelData();
		}

		// Survey trigger 0 is bumped at levels 10 and 21 only.
		if (PlayerDataController.SharedInstance.playerLevel.level == 10) {
			SurveyController.SharedInstance.IncrementTrigger(0);
		}
		else if (PlayerDataController.SharedInstance.playerLevel.level == 21) {
			SurveyController.SharedInstance.IncrementTrigger(0);
		}

		// evaluate achievements
		Achievements.Instance.EvaluateAchievements();
	}

	/// <summary>
	/// Passing HideNewRecipe as the callback means closing this popup starts the upgrade and snack
	/// announcements.
	/// </summary>
	IEnumerator DisplayNewRecipe (BakedItem bakedItem)
	{
		// pause for a moment
		yield return new WaitForSeconds( 1f );

		// new recipe popup
		Popup_NewRecipe.SetActive( true );
		GameController.SharedInstance.popupNewRecipe.Init(bakedItem, HideNewRecipe );
	}

	public void HideNewRecipe ()
	{
		StartCoroutine( DelayHideNewRecipe() );
	}

	/// <summary>
	/// Snacks are checked only if no upgrade popup was shown. The upgrade popup's OKAY button calls
	/// CheckForAvailableSnacks, so snacks still follow an upgrade popup.
	/// </summary>
	IEnumerator DelayHideNewRecipe ()
	{
		// wait a moment
		yield return new WaitForSeconds( 1.5f );

		// exit
		Popup_NewRecipe.SetActive( false );

		// check for snack and upgrade messages?
		// upgrades take priority
		if (!CheckForAvailableUpgrades()) {
			CheckForAvailableSnacks();
		}
	}
	
	/// <summary>
	/// Only upgrades whose minLevel equals the current level are matched, so each is announced
	/// once, on the level where it opens. Paid-only upgrades are skipped in the free version. Two
	/// matches give a bullet list such as "* A\n* B\n" with the first one's icon; one match gives
	/// its bold name and a smaller description. Returns true only when a popup was shown.
	/// </summary>
	public bool CheckForAvailableUpgrades ()
	{
		Upgrade first = null;
		string names = "";
		int count = 0;
		foreach (Upgrade upgrade in Catalog.GetAll<Upgrade>()) {
			// skip if requires paid version (show cat upgrade in free version instead!)
			bool isRequiredPaidVersion = false;
			if (upgrade.requiresPaidVersion && !GameController.PAID_VERSION_MODE) {
				isRequiredPaidVersion = true;
			}

			if (upgrade.minLevel == PlayerDataController.SharedInstance.playerLevel.level && !isRequiredPaidVersion) {
				names = names + "* " + upgrade.upgradeName + "\n";

				if (first == null) {
					first = upgrade;
				}

				// count upgrades
				count++;
			}
		}

		// check names for content
		if (names != "") {
			// check amount
			if(count > 1) {
				// multiple upgrades made available
				PopupManager.SharedInstance.Display(
				PopupTemplateName.SimpleImage,
					new() {
						new(ButtonThemes.None, "", null),
						new(ButtonThemes.Normal, "OKAY", CheckForAvailableSnacks)
					},
					new() {
						"New Upgrade Available!",
						names
					},
					new() {
						first.icon
					}
				);
				return true;
			} else if (count == 1) {
				// only 1 upgrade was made available
				PopupManager.SharedInstance.Display(
					PopupTemplateName.SimpleImage,
					new() {
						new(ButtonThemes.None, "", null),
						new(ButtonThemes.Normal, "OKAY", CheckForAvailableSnacks)
					},
					new() {
						"New Upgrade Available!",
						"<b>" + first.upgradeName + "</b>\n<size=75%>" + first.upgradeDesc
					},
					new() {
						first.icon
					}
				);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same matching and popup layout as the upgrade check. A snack counts only if its slot is
	/// Fridge or SnackBasket and the matching upgrade is unlocked; other slot types are never
	/// announced.
	/// </summary>
	public void CheckForAvailableSnacks ()
	{
		SnackItem first = null;

		string names = "";
		int count = 0;
		foreach (SnackItem snack in Catalog.GetAll<SnackItem>()) {
			bool canViewThisType = false;

			// check which types can be seen according to player upgrades
			if (snack.slotType == Slot.SlotType.Fridge && upgradeSnackFridge.isUnlocked) {
				canViewThisType = true;
			}
			else if (snack.slotType == Slot.SlotType.SnackBasket && upgradeSnackBasket.isUnlocked) {
				canViewThisType = true;
			}

			// if this SNACK has a MATCHING minimum level to the player's currently achieved level & upgrade is unlocked
			if (snack.minLevel == PlayerDataController.SharedInstance.playerLevel.level && canViewThisType) {
				// mark this snack as available
				names = names + "* " + snack.itemName + "\n";

				// save the first, loop might exit
				if (first == null) {
					first = snack;
				}

				// count snacks
				count++;
			}
		}

		// check names for content
		if (names != "") {
			// check amount
			if(count > 1) {
				// multiple snacks made available
				PopupManager.SharedInstance.Display(
				PopupTemplateName.SimpleImage,
					new() {
						new(ButtonThemes.None, "", null),
						new(ButtonThemes.Normal, "OKAY", null)
					},
					new() {
						"New Snack Available!",
						names
					},
					new() {
						first.icon
					}
				);
			} else if (count == 1) {
				// only 1 snack was made available
				PopupManager.SharedInstance.Display(
				PopupTemplateName.SimpleImage,
					new() {
						new(ButtonThemes.None, "", null),
						new(ButtonThemes.Normal, "OKAY", null)
					},
					new() {
						"New Snack Available!",
						"<b>" + first.itemName + "</b>\n<size=75%>" + first.snackDescFormatted
					},
					new() {
						first.icon
					}
				);
			}
		}
	}

	/// <summary>
	/// If fewer recipes are unlocked than the player's level, the level-up popup opens so a
	/// category can be picked at no cost. At max level with recipes still locked, the player is
	/// offered a paid unlock. Otherwise nothing happens.
	/// </summary>
	public void PressedRecipeCatchUp ()
	{
		// player has unlocked recipes up to our level?
		var unlocked = BakedItem.NumberOfRecipes(BakedItem.Categories.Undefined, true, true);
		var maxRecipes = BakedItem.NumberOfRecipes(BakedItem.Categories.Undefined, false);
		if (unlocked < PlayerDataController.SharedInstance.playerLevel.level) {
			// open level up
			Popup_LevelUp.SetActive( true );
		}
		// check if can level up
		else if (unlocked < maxRecipes && PlayerDataController.SharedInstance.playerLevel.isMaxLevel()) {
			// otherwise show option to unlocked category?
			PopupManager.SharedInstance.Display(
				PopupTemplateName.SimpleTitle,
				new() {
					new(ButtonThemes.Normal, "CANCEL", null),
					new(ButtonThemes.Positive, $"PAY", PayForLevelUp)
				},
				new() {
					"Unlock Recipe?",
					"Would you like to level up a recipe category?\n\n" +
					$"Costs: ${250:N0}.00"
				}
			);
		}
	}

	/// <summary>
	/// On success the level-up popup opens, and the choice then goes through SelectRecipeCategory.
	/// </summary>
	void PayForLevelUp ()
	{
		// can afford? pay
		var cost = new Money(250);
		if (PlayerDataController.SharedInstance.playerMoney.canAfford(cost)) {
			PlayerDataController.SharedInstance.playerMoney.takeMoney( cost );
			Popup_LevelUp.SetActive( true );
		}
		else {
			// The not-enough-money popup is shown 0.8 s later.
			StartCoroutine( DelayPopupCannotAfford() );
		}
	}

	IEnumerator DelayPopupCannotAfford ()
	{
		// wait a moment
		yield return new WaitForSeconds( 0.8f );

		// popup declining info
		var cost = new Money(250);
		GameController.SharedInstance.PopupNotEnoughMoney( cost, "to purchase this item." );
	}

	void OpenPremiumUpgrades ()
	{
		Popup_LevelUp.SetActive( false );
		GameController.SharedInstance.UnlockedRecipeCountCheck();
		GameController.SharedInstance.popupPremiumContent.OpenPremiumContent();
	}

	void ViewPremium ()
	{
		Popup_LevelUp.SetActive( false );
		GameController.SharedInstance.UnlockedRecipeCountCheck();
		GameController.SharedInstance.OpenPackDLC( ContentPackController.DLC.Premium );
	}

	/// <summary>
	/// In the free version, choosing Pies or Specialty shows a Premium prompt and returns false
	/// without unlocking anything. Otherwise the next recipe is levelled only while unlocked
	/// recipes trail the player level, or the player is at max level, and recipes remain. Example:
	/// at level 7 with 7 unlocked, not max, only a warning is logged and the method still returns
	/// true. It returns false only for the Premium prompt and for a null upgrade.
	/// </summary>
	public bool SelectRecipeCategory (BakedItem.Categories category)
	{
		Debug.Log( "You selected recipe category '" + category + "'" );

		if (!GameController.PAID_VERSION_MODE) {
			// cancel out early for not having premium content

			bool trigger = false;
			Sprite sprite = null;
			if (category == BakedItem.Categories.Pies) {
				sprite = premiumCategoryPie;
				trigger = true;
			}
			else if (category == BakedItem.Categories.Specialty) {
				sprite = premiumCategorySpecialty;
				trigger = true;
			}

			if (trigger) {
				// no premium, display popup and abort unlock
				PopupManager.SharedInstance.Display(
					PopupTemplateName.SimpleImage,
					new() {
						new(ButtonThemes.Negative, "NO", null),
						new(ButtonThemes.Positive, "YES", ViewPremium)
					},
					new() {
						"Premium Required",
						"Would you like to unlock it now?"
					},
					new() {
						sprite
					}
				);
				return false;
			}
		}
		
		// others
		// upgrade first in this category of items
        var upgrade = BakedItem.GetNextRecipeUpgrade<BakedItem>(category);

		// have please upgrade ANY items?
		// naming also helps explain recipes & levels
		var numUnlocked = BakedItem.NumberOfRecipes(BakedItem.Categories.Undefined, true, true);
		var maxNumUnlocked = BakedItem.NumberOfRecipes(BakedItem.Categories.Undefined, false, true);
		print("You have an unlocked total recipe count (including star levels) of " + numUnlocked + " out of " + maxNumUnlocked);
		if (numUnlocked < PlayerDataController.SharedInstance.playerLevel.level || PlayerDataController.SharedInstance.playerLevel.isMaxLevel()) {
			if (numUnlocked < maxNumUnlocked) { 
				if (upgrade != null) {
					Debug.Log( "You've unlocked / upgraded: " + upgrade );
					upgrade.LevelUpRecipe();

					// update cookbook & recipe list
					POPUP_CookBook.ui_update_code++;
					RecipeList.shouldUpdateRecipeList = true;

					StartCoroutine( DisplayNewRecipe( upgrade as BakedItem ) );
				}
				else {
					Debug.LogWarning( "Returned upgrade option is null!" );

					// update player level recipe counts
					GameController.SharedInstance.UnlockedRecipeCountCheck();

					return false;
				}
			}
			else {
				Debug.LogWarning( "Maximum items unlocked!" );
			}
		}
		else {
			Debug.LogWarning( "Recipe progress cannot exceed player level!" );
		}

		// update player level recipe counts
		GameController.SharedInstance.UnlockedRecipeCountCheck();
		return true;
	}

	/// <summary>
	/// With the paid version, an active content pack leads to that pack's page; with no active
	/// pack, the premium content screen is offered. In the free version the message shows the
	/// difference of the two recipe counts, for example 60 and 45 giving "+15 more levels!".
	/// </summary>
	public void ButtonPressXPBar ()
	{
		// has access to all content?
		if (GameController.PAID_VERSION_MODE) {
			// content pack?
			var pack = ContentPackController.SharedInstance.ActivePack;

			// specific content pack active?
			if (pack != null) {
				PopupManager.SharedInstance.Display(
					PopupTemplateName.SimpleTitle,
					new() {
						new(ButtonThemes.Normal, "NO", null),
						new(ButtonThemes.Positive, "YES", OpenPackPage)
					},
					new() {
						$"Bakery Level <b>{PlayerDataController.SharedInstance.playerLevel.level}</b> of <b>{PlayerDataController.SharedInstance.playerLevel.MaxLevel}</b>",
						$"You currently have the content pack <b>{pack.packName}</b> active.\n\nWould you like to open the options for this content pack?"
					}
				);
			}
			else {
				// otherwise show the standard non-fancy info for the premium package since it applies everywhere
				PopupManager.SharedInstance.Display(
					PopupTemplateName.SimpleTitle,
					new() {
						new(ButtonThemes.Normal, "NO", null),
						new(ButtonThemes.Positive, "YES", OpenPremiumUpgrades)
					},
					new() {
						$"Bakery Level <b>{PlayerDataController.SharedInstance.playerLevel.level}</b> of <b>{PlayerDataController.SharedInstance.playerLevel.MaxLevel}</b>",
						"Would you like to see what content packs are available?"
					}
				);
			}
		}
		else {
			var paidMaxLevels = BakedItem.NumberOfRecipes(BakedItem.Categories.Undefined, false, true, true);
			var maxPossibleLevels = BakedItem.NumberOfRecipes(BakedItem.Categories.Undefined, false, true);

			// standard message
			PopupManager.SharedInstance.Display(
				PopupTemplateName.SimpleTitle,
				new() {
					new(ButtonThemes.Normal, "NO", null),
					new(ButtonThemes.Positive, "YES", ViewPremium)
				},
				new() {
					$"Bakery Level <b>{PlayerDataController.SharedInstance.playerLevel.level}</b> of <b>{PlayerDataController.SharedInstance.playerLevel.MaxLevel}</b>",
					$"Unlocking Premium would give you\n<size=130%>+{paidMaxLevels - maxPossibleLevels} more levels!</size>\n\nWould you like to learn more about Premium?"
				}
			);
		}
	}

	void OpenPackPage ()
	{
		// The active pack is read again at click time, and nothing opens if none is active then.
		var pack = ContentPackController.SharedInstance.ActivePack;
		if (pack != null) {
			// open DLC for pack
			GameController.SharedInstance.OpenPackDLC( pack.product );
		}
	}
}
