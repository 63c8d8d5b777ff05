/*
 * Draws one upgrade as a list row in one of three states: complete if unlocked, available if the
 * player's level reaches minLevel, otherwise locked. Init must be given an Upgrade before the row
 * shows anything. It picks the background, the text colours and which one of three status labels
 * is visible. Upgrades that need the paid version show a notice, and when not in paid mode they
 * stay in the locked state. ButtonPress plays a click and calls upgradeManager.UpgradeActivate.
 */
using UnityEngine;
using DRAVEDEX.Game;
using DRAVEDEX.Audio;

public class UpgradeBar : MonoBehaviour
{
    [Header("BG Sprites")]
    public Sprite BG_COMPLETE;
    public Sprite BG_AVAILABLE;
    public Sprite BG_LOCKED;

    [Header("Colors")]
    public Color colorCompleteDark;
    public Color colorCompleteLight;

    public Color colorAvailableDark;
    public Color colorAvailableLight;

    public Color colorLockedDark;
    public Color colorLockedLight;

    [Header("UI References")]
    public UnityEngine.UI.Image background;
    public UnityEngine.UI.Image icon;

    public UnityEngine.UI.Text titleText;
    public UnityEngine.UI.Text descText;
    public UnityEngine.UI.Text levelRequiredText;

    public UnityEngine.UI.Text completeText;
    public UnityEngine.UI.Text availableText;
    public UnityEngine.UI.Text unlockText;

    public GameObject objPremiumUpgradeNotice;

    private Upgrade upgradeRef;

    public bool IsLoaded(Upgrade upgrade)
    {
        // True when upgrade is the one last passed to Init, which lets callers skip rebuilding a
        // row that already holds it.
        return (upgrade == upgradeRef);
    }

    public void Init(Upgrade upgrade)
    {
        this.upgradeRef = upgrade;

        // True only when the upgrade needs the paid version and PAID_VERSION_MODE is off. It keeps
        // the row out of the available branch even when the player's level is high enough.
        bool isPaidVersionLock = false;

        if (upgradeRef.requiresPaidVersion)
        {
            if(GameController.PAID_VERSION_MODE == false)
            {
                objPremiumUpgradeNotice.SetActive(true);
                isPaidVersionLock = true;
            }
            else
            {
                objPremiumUpgradeNotice.SetActive(false);
            }
        }
        else
        {
            objPremiumUpgradeNotice.SetActive(false);
        }

        // All three labels are hidden first, so when the row is reused for another upgrade,
        // exactly one is left showing by the branches below.
        completeText.gameObject.SetActive(false);
        availableText.gameObject.SetActive(false);
        unlockText.gameObject.SetActive(false);

        titleText.text = upgradeRef.upgradeName;
        descText.text = upgradeRef.upgradeDesc;
        levelRequiredText.text = "LEVEL " +upgradeRef.minLevel.ToString();

        // Unlocked is checked first, so a paid upgrade that is already owned shows as complete
        // even when not in paid mode.
        if (upgradeRef.isUnlocked)
        {
            background.sprite = BG_COMPLETE;

            titleText.color = colorCompleteLight;
            descText.color = colorCompleteDark;
            levelRequiredText.color = colorCompleteDark;

            completeText.gameObject.SetActive(true);
        }
        else if (PlayerDataController.SharedInstance.playerLevel.level >= upgradeRef.minLevel && isPaidVersionLock == false)
        {
            background.sprite = BG_AVAILABLE;

            titleText.color = colorAvailableLight;
            descText.color = colorAvailableDark;
            levelRequiredText.color = colorAvailableDark;

            availableText.gameObject.SetActive(true);
            availableText.text = upgradeRef.basePrice.getMoneyString(false, 100);
        }
        else
        {
            background.sprite = BG_LOCKED;

            titleText.color = colorLockedLight;
            descText.color = colorLockedDark;
            levelRequiredText.color = colorLockedDark;

            unlockText.gameObject.SetActive(true);

            // A locked row gives the paid-version reason ahead of the level reason, even when the
            // level is also too low.
            if (isPaidVersionLock)
            {
                unlockText.text = "REQUIRES PAID VERSION";
            }
            else
            {
                unlockText.text = "AVAILABLE AT LEVEL " + upgradeRef.minLevel;
            }

        }

        icon.sprite = upgradeRef.icon;

    }

    public void ButtonPress()
    {
        SoundManager.SharedInstance.PlaySound(SoundKeys.button);
        // No upgrade is passed here, because UpgradeActivate takes no argument.
        GameController.SharedInstance.upgradeManager.UpgradeActivate();
    }
}
