/*
 * Lists every catalog upgrade as a bar on the upgrades screen and handles a bar press, either
 * explaining why the upgrade can't be bought or asking the player to confirm the purchase. The
 * bars are refreshed each time the screen is enabled and again after a purchase. The availability
 * count and the press handler both test the same conditions, using the player's level and money
 * and each upgrade's own state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DRAVEDEX.Audio;
using DRAVEDEX.Data;
using DRAVEDEX.UI.PopupManagerSystem;

namespace DRAVEDEX.Game.Upgrades
{
    /// <summary>
    /// Upgrades screen: lists every upgrade as a bar in level order and buys the one whose bar was
    /// pressed.
    /// </summary>
    public class UpgradeManager : MonoBehaviour
    {
        [Header("Prefabs")]
        public GameObject prefabUpgradeBar;

        [Header("References")]
        public ScrollRect scrollRect;
        public GuideIndicator guideMarketResearch;

        /// <summary>
        /// Grows to match the catalog; after UpdateUI, index i holds the bar for the i-th upgrade
        /// in level order.
        /// </summary>
        private List<UpgradeBar> upgradeBars = new List<UpgradeBar>();

        void OnEnable()
        {
            UpdateUI();
        }

        void UpdateUI()
        {
            // Bars are made once and reused, each refreshed with its upgrade, in level order (equal
            // levels keep catalogue order).
            List<Upgrade> upgrades = Catalog.GetAll<Upgrade>().OrderBy(upgrade => upgrade.minLevel).ToList();
            for (int i = 0; i < upgrades.Count; i++)
            {
                // Only missing bars are created under the scroll content, so reopening the screen
                // reuses the same bar objects.
                if (i >= upgradeBars.Count)
                {
                    upgradeBars.Add(Instantiate(prefabUpgradeBar, scrollRect.content).GetComponent<UpgradeBar>());
                }
                upgradeBars[i].Init(upgrades[i]);
            }
        }

        /// <summary>
        /// True only when the upgrade needs the paid version and the game isn't in paid mode; in
        /// paid mode nothing is locked this way.
        /// </summary>
        bool IsPaidVersionLocked(Upgrade upgrade)
        {
            return upgrade.requiresPaidVersion && !GameController.PAID_VERSION_MODE;
        }

        /// <summary>
        /// An owned upgrade is never available, so a bought one drops out of the count.
        /// </summary>
        bool IsAvailable(Upgrade upgrade)
        {
            return !upgrade.isUnlocked
                && PlayerDataController.SharedInstance.playerLevel.level >= upgrade.minLevel
                && !IsPaidVersionLocked(upgrade)
                && upgrade.hasPrerequisites();
        }

        /// <summary>
        /// Upgrades that could be bought right now: available and affordable.
        /// </summary>
        public int getNumberOfAvailableUpgrades()
        {
            int count = 0;
            foreach (Upgrade upgrade in Catalog.GetAll<Upgrade>())
            {
                // Money is checked against basePrice, the same price that UpgradeActivate tests
                // and PurchaseUpgrade takes.
                if (IsAvailable(upgrade) && PlayerDataController.SharedInstance.playerMoney.canAfford(upgrade.basePrice))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Called by the pressed bar; the bar is the selected object of the event system.
        /// </summary>
        public void UpgradeActivate()
        {
            UpgradeBar bar = EventSystem.current.currentSelectedGameObject.GetComponentInParent<UpgradeBar>();
            // The bar's IsLoaded serves as the predicate that finds the pressed bar's upgrade in
            // the catalog list.
            Upgrade upgrade = Catalog.GetAll<Upgrade>().Find(bar.IsLoaded);

            // The reasons are tested in the same order as in IsAvailable, so the player sees the
            // first one that fails; for example, an owned upgrade reports that it is owned even
            // when the player's level is too low.
            if (upgrade.isUnlocked)
            {
                Popup(upgrade, "Upgrade Complete", "You already own this upgrade.");
            }
            else if (PlayerDataController.SharedInstance.playerLevel.level < upgrade.minLevel)
            {
                Popup(upgrade, "Level Required", "This upgrade is available at level " + upgrade.minLevel + ".");
            }
            else if (IsPaidVersionLocked(upgrade))
            {
                Popup(upgrade, "Paid Version Required", "This upgrade requires the paid version.");
            }
            else if (!upgrade.hasPrerequisites())
            {
                // Only prerequisites that are still locked are listed, one per line; with Oven
                // locked and Mixer owned, the text is "You first need:\n* Oven\n".
                string names = "";
                foreach (Upgrade requiredUpgrade in upgrade.prerequisiteUpgrades)
                {
                    if (!requiredUpgrade.isUnlocked)
                    {
                        names = names + "* " + requiredUpgrade.upgradeName + "\n";
                    }
                }
                Popup(upgrade, "Upgrade Required", "You first need:\n" + names);
            }
            else if (!PlayerDataController.SharedInstance.playerMoney.canAfford(upgrade.basePrice))
            {
                GameController.SharedInstance.PopupNotEnoughMoney(upgrade.basePrice, "to purchase this upgrade.");
            }
            else
            {
                // The BUY callback captures this upgrade and runs PurchaseUpgrade only when
                // pressed; CANCEL has no callback.
                PopupManager.SharedInstance.Display(
                    PopupTemplateName.SimpleImage,
                    new List<PopupButton> {
                        new PopupButton(ButtonThemes.Normal, "CANCEL", null),
                        new PopupButton(ButtonThemes.Positive, "BUY", () => PurchaseUpgrade(upgrade))
                    },
                    new List<string> {
                        "Purchase Upgrade?",
                        "<b>" + upgrade.upgradeName + "</b>\nCosts: " + upgrade.basePrice.getMoneyString()
                    },
                    new List<Sprite> { upgrade.icon }
                );
            }
        }

        void PurchaseUpgrade(Upgrade upgrade)
        {
            // Money is taken and the upgrade unlocked before Save, so the saved data holds both
            // changes together.
            PlayerDataController.SharedInstance.playerMoney.takeMoney(upgrade.basePrice);
            upgrade.Unlock();
            DataController.Save();
            SoundManager.SharedInstance.PlaySound(SoundKeys.buy);
            Debug.Log("Purchased upgrade '" + upgrade.upgradeName + "'");
            // Refreshes every bar against the changed upgrade and money.
            UpdateUI();
            // A bought upgrade can open a popular-item slot or the fridge and basket slots.
            BusinessController.SharedInstance.PopularItemChanged();
            BakeryController.SharedInstance.bakerySlotManager.Refresh();
        }

        void Popup(Upgrade upgrade, string title, string text)
        {
            // The first button slot gets no theme and no label, which leaves OKAY in the second
            // slot.
            PopupManager.SharedInstance.Display(
                PopupTemplateName.SimpleImage,
                new List<PopupButton> {
                    new PopupButton(ButtonThemes.None, "", null),
                    new PopupButton(ButtonThemes.Normal, "OKAY", null)
                },
                new List<string> { title, "<b>" + upgrade.upgradeName + "</b>\n" + text },
                new List<Sprite> { upgrade.icon }
            );
        }
    }
}
