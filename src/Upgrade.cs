/*
 * Describes an upgrade with a name, price and prerequisites. Its unlocked state is kept through
 * DataController under Upgrade plus its hashName, and a check confirms that all listed
 * prerequisite upgrades are unlocked.
 */
using DRAVEDEX.Data;
using DRAVEDEX.Game;
using UnityEngine;

[CreateAssetMenu(fileName = "Upgrade_", menuName = "New Upgrade")]
public class Upgrade : CatalogObject
{
    [Header("Upgrade Data")]
    public string upgradeName = "";
    public string upgradeDesc = "";
    public Sprite icon;
    public Money basePrice;
    public int minLevel = 1;

    public bool requiresPaidVersion;

    public System.Collections.Generic.List<Upgrade> prerequisiteUpgrades;

    public bool isUnlocked { get { return DataController.GetBool("Upgrade" + hashName, true); } }

    public void Unlock(bool unlock = true)
    {
        DataController.SetBool("Upgrade" + hashName, unlock, true);
        // Increments POPUP_CookBook.ui_update_code after every store, including when unlocking
        // with false.
        POPUP_CookBook.ui_update_code++;
    }

    /// <summary>
    /// An empty list returns true. Only the direct prerequisites are checked, not their own
    /// prerequisites.
    /// </summary>
    public bool hasPrerequisites()
    {
        foreach (Upgrade requiredUpgrade in prerequisiteUpgrades)
        {
            if (!requiredUpgrade.isUnlocked)
                return false;
        }
        return true;
    }
}
