/*
 * Drives a bakery customization panel. A subclass names the theme groups it previews and says
 * whether any previewed theme needs premium. This base class fills a scroll list with swatch
 * buttons for the unlocked themes of the selected category, and handles the premium banner, reset,
 * save and research. On Start the default tab is selected, then Init resets previews and builds
 * the list for selectedThemeType; later tab changes arrive through HandleOnTabUpdate. Saving
 * passes a premium check and a confirm popup, whose APPLY calls ApplySave; research runs as a
 * coroutine that fills the bar, unlocks a random locked theme and rebuilds the list.
 */
using DRAVEDEX;
using DRAVEDEX.Audio;
using DRAVEDEX.Game;
using DRAVEDEX.UI;
using DRAVEDEX.UI.PopupManagerSystem;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class CustomizeBakery : MonoBehaviour
{
    public enum CustomizeType
    {
        Undefined,
        Inside,
        Outside
    }
    /// <summary>
    /// Set by each subclass in Awake and passed to ThemeController.Save when changes are applied.
    /// </summary>
    protected CustomizeType customizeType;

    /// <summary>
    /// Shown in the bar label while Research runs; CheckResearchAvailable later puts the group name
    /// back.
    /// </summary>
    public const string RESEARCHING_TEXT = "RESEARCH IN PROGRESS";

    public UnityEvent exitEvent;

    public GameObject objPrefabSwatchButton;
    public ScrollRect scrollRect;
    public GameObject objPremiumBanner;
    public GameObject objSelectCategoryMessage;
    public TabButton defaultTab;
    public Image researchBar;
    public TextMeshProUGUI researchBarText;
    public Sprite spriteButtonActive;
    public Sprite spriteButtonInactive;
    public Color buttonTextColorActive;
    public Color buttonTextColorInactive;
    public Button buttonResearch;
    public TextMeshProUGUI buttonResearchText;
    /// <summary>
    /// Category whose themes are listed. Undefined hides the list and disables research. Subclasses
    /// set the starting value in Awake, before Init reads it.
    /// </summary>
    protected ThemeController.ThemeCategory selectedThemeType;
    /// <summary>
    /// Cached by CheckResearchAvailable and reused in both research popups; it keeps its last value
    /// while the category is Undefined.
    /// </summary>
    protected string selectedThemeName;

    protected abstract void ResetPreviews();
    protected abstract bool isPremiumThemeSelected();
    /// <summary>
    /// True while the apply-changes popup is open, so repeated save presses open no second popup;
    /// Cancel and ApplySave clear it.
    /// </summary>
    private bool isAskingToSave;

    /// <summary>
    /// Subclasses set their own fields first and then call this, which starts with the banner
    /// hidden, an empty bar and a disabled research button.
    /// </summary>
    protected virtual void Awake()
    {
        objPremiumBanner.SetActive(false);
        researchBar.fillAmount = 0;
        researchBarText.text = "";
        SetResearchButtonActive(false);
    }

    protected virtual void OnEnable()
    {
        // Each time the panel is enabled the research bar starts empty.
        researchBar.fillAmount = 0;
    }

    private void Start()
    {
        //Make sure the default tab is clicked
        if (defaultTab != null) defaultTab.Select();
        // Builds previews and list for the starting category the subclass chose.
        Init();
    }

    private void Init()
    {
        // Reset drops previews and refreshes banner and backdrop before the list is rebuilt;
        // Research calls Init again after an unlock so the new theme appears.
        Reset();
        HandleOnTabUpdate(selectedThemeType);
    }

    protected virtual void HandleOnTabUpdate(ThemeController.ThemeCategory category)
    {
        // Hidden first and shown again only for Undefined, so the prompt never stays up over a
        // filled list.
        objSelectCategoryMessage.SetActive(false);
        //Change our currently selected tab as well as the scroll list
        selectedThemeType = category;
        List<ThemeData> themesToDisplay = new List<ThemeData>();
        // Must run after selectedThemeType is updated, since it reads that field to set the
        // research button and label.
        CheckResearchAvailable();

        if (selectedThemeType == ThemeController.ThemeCategory.Undefined)
        {
            ClearSwatchList();
            objSelectCategoryMessage.SetActive(true);
        }
        else
        {
            // Copies the group's list, so clearing it below leaves the group's own list intact.
            themesToDisplay.AddRange(ThemeController.SharedInstance.GetThemeGroup(selectedThemeType).themeList);
            // When a subclass reports an override, the emptied list makes RezSwatchList only clear
            // the existing buttons.
            if (IsOverrideActive())
            {
                themesToDisplay.Clear();
            }
            RezSwatchList(themesToDisplay);
        }
    }

    void CheckResearchAvailable()
    {
        if (selectedThemeType == ThemeController.ThemeCategory.Undefined)
        {
            researchBarText.text = "";
            SetResearchButtonActive(false);
        }
        else
        {
            bool active = ThemeController.SharedInstance.HasAvailableToUnlock(selectedThemeType);
            SetResearchButtonActive(active);

            ThemeGroup themeGroup = ThemeController.SharedInstance.GetThemeGroup(selectedThemeType);
            if (themeGroup != null)
            {
                selectedThemeName = themeGroup.DescName;
                researchBarText.text = selectedThemeName.ToUpper();
            }
        }
    }

    protected virtual bool IsOverrideActive()
    {
        return false;
    }

    #region BUTTON FUNCTIONS
    /// <summary>
    /// Previews are discarded through the subclass before the redraw, so the banner is computed
    /// from what is left.
    /// </summary>
    protected void Reset()
    {
        ResetPreviews();
        UpdateDisplay();
    }

    public void ButtonReset()
    {
        Reset();
    }

    private void UpdateDisplay()
    {
        SetPremiumBanners();
        //update backdrop
        ThemeController.SharedInstance.UpdateThemes();
    }

    protected void SetPremiumBanners()
    {
        // In paid mode the banner keeps the hidden state Awake gave it.
        if (!GameController.PAID_VERSION_MODE)
        {
            objPremiumBanner.SetActive(isPremiumThemeSelected());
        }
    }

    /// <summary>
    /// Returns true in paid mode or when no previewed theme needs premium. Otherwise it shows a
    /// popup whose YES leaves the panel and opens the premium content, and returns false so no save
    /// popup follows.
    /// </summary>
    private bool CustomizationAllowedCheck()
    {
        //If the game is not free to play, customization is always allowed.
        if (GameController.PAID_VERSION_MODE)
            return true;

        //Determines if premium customization is required. If required, asks for a premium upgrade.
        if (isPremiumThemeSelected())
        {
            PopupManager.SharedInstance.Display(
                                PopupTemplateName.SimpleTitle,
                                new List<PopupButton>()
                                {
                                     new PopupButton(ButtonThemes.Normal, "NO", null),
                                     new PopupButton(ButtonThemes.Positive, "YES", OpenPremiumUpgrades),
                                },
                                new List<string>()
                                {
                                    "Premium Required",
                                    "You have selected a\nPremium customization.\n\nWould you like to learn more about Premium?\n"
                                }
            );
            return false;
        }

        return true;
    }

    private void OpenPremiumUpgrades()
    {
        // Exits first so unused previewed assets are released before the premium content opens.
        Exit();
        GameController.SharedInstance.popupPremiumContent.OpenPremiumContent();
    }

    private void Exit()
    {
        //Let go of any previewed assets we're not using
        ThemeController.SharedInstance.ReleaseIfNotActive();
        // Listeners of exitEvent run only after the release above.
        exitEvent.Invoke();
    }

    private void ApplySave()
    {
        // Clears the guard before saving so the save button works again later.
        isAskingToSave = false;
        // Saves first so the redraw below computes the banner from the saved state; then the panel
        // exits and the remodel is counted and stored in the achievement stats.
        ThemeController.SharedInstance.Save(customizeType);
        //update the displayed save state
        UpdateDisplay();
        Exit();
        SoundManager.SharedInstance.PlaySound(SoundKeys.discover);
        //Achievements 
        Achievements.Instance.numberOfTimesRemodelingBakery++;
        Achievements.Instance.SaveStats();
    }

    private void Cancel()
    {
        isAskingToSave = false;
    }

    public void ButtonSave()
    {
        if (isAskingToSave)
        {
            //dont let the player press save multiple times
            return;
        }

        // The guard is set only after the confirm popup is shown, so a failed premium check leaves
        // save pressable.
        if (CustomizationAllowedCheck())
        {
            //Popup are you sure?
            PopupManager.SharedInstance.Display(
                    PopupTemplateName.SimpleTitle,
                    new List<PopupButton>()
                    {
                         new PopupButton(ButtonThemes.Normal, "CANCEL", Cancel),
                         new PopupButton(ButtonThemes.Positive, "APPLY", ApplySave),
                    },
                    new List<string>()
                    {
                    "Apply Changes?",
                    "Are you sure you want to apply these changes?"
                    }
            );
            isAskingToSave = true;
        }
    }

    void SetResearchButtonActive(bool active)
    {
        if (active)
        {
            buttonResearch.image.sprite = spriteButtonActive;
            buttonResearchText.color = buttonTextColorActive;
        }
        else
        {
            buttonResearch.image.sprite = spriteButtonInactive;
            buttonResearchText.color = buttonTextColorInactive;
        }

        // Sprite, text colour and interactable all follow the one flag, so a disabled button also
        // looks inactive.
        buttonResearch.interactable = active;
    }
    #endregion

    #region SWATCH LIST
    protected void ClearSwatchList()
    {
        scrollRect.content.RemoveChildren();
    }

    public bool IsThemeActive(ThemeData theme)
    {
        // Looks up the group of the current category; the two-argument overload then compares
        // theme with the group's current theme using ==.
        ThemeGroup themeGroup = ThemeController.SharedInstance.GetThemeGroup(selectedThemeType);
        if (themeGroup == null)
        {
            Debug.LogError(string.Concat(new object[]
            {
                "Unable to determine whether theme is active. ",
                "Unable to establish theme group."
            }));
            return false;
        }
        return IsThemeActive(theme, themeGroup);
    }

    public bool IsThemeActive(ThemeData theme, ThemeGroup themeGroup)
    {
        if (themeGroup.CurrentTheme() == theme)
            return true;
        return false;
    }

    protected void RezSwatchList(List<ThemeData> themeList)
    {
        //clear swatches
        ClearSwatchList();

        foreach (ThemeData theme in themeList)
        {
            // Locked themes get no button.
            if (theme.IsUnlocked)
            {
                GameObject obj = Instantiate(objPrefabSwatchButton, scrollRect.content);
                SwatchButton swatch = obj.GetComponent<SwatchButton>();
                // Each button receives this panel and its theme.
                swatch.Init(this, theme);
            }
        }
    }

    public void SwatchSelected(ThemeData theme)
    {
        ThemeGroup themeGroup = ThemeController.SharedInstance.GetThemeGroup(selectedThemeType);
        if (themeGroup == null)
        {
            Debug.LogError("Theme group is null!");
            return;
        }
        // Selects the theme in the current group, then redraws so banner and backdrop show the
        // choice.
        themeGroup.SelectTheme(theme, true);
        print("Selected theme: " + theme.hashName);

        UpdateDisplay();
    }
    #endregion
    public void ButtonResearch()
    {
        // Same amounts that Research later passes to takeMoney. Affordability is checked only when
        // this popup opens, and the money is taken only after research finds a locked theme.
        Money canAfford = new Money(100, 0);
        if (PlayerDataController.SharedInstance.playerMoney.canAfford(canAfford))
        {
            PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle,
                new List<PopupButton>()
                {
                    new PopupButton(ButtonThemes.Normal, "NO", null),
                    new PopupButton(ButtonThemes.Positive, "YES", BeginResearch)
                },
                new List<string>() {"Begin Research?",
                    "This will unlock bakery decor:\n<size=130%><b>" + selectedThemeName.ToUpper() + "</b></size><size=20%>\n\n</size>Research Cost:\n<color=#42BA32><size=130%>" + canAfford.getMoneyString() + "</size></color>" });
        }
        else
        {
            GameController.SharedInstance.PopupNotEnoughMoney(canAfford, "to research decor.");
        }
    }

    void BeginResearch()
    {
        StartCoroutine(Research());
    }

    IEnumerator Research()
    {
        researchBarText.text = RESEARCHING_TEXT;
        SetResearchButtonActive(false);
        researchBar.fillAmount = 0;

        SoundManager.SharedInstance.PlaySound(SoundKeys.xp_loop);

        float delayTime = 2f;
        float scale = 50;
        // delayTime * scale gives 100 steps of 0.02 s, about two seconds. The fill is x / 100, so
        // it reads 0.00 after the first wait and 0.99 after the last, then is set back to 0.
        for (int x = 0; x < delayTime * scale; x++)
        {
            yield return new WaitForSeconds(delayTime / scale);

            researchBar.fillAmount = ((x) / (delayTime * scale));
        }

        SoundManager.SharedInstance.StopSound(SoundKeys.xp_loop);
        researchBarText.text = "";
        researchBar.fillAmount = 0;
        // Recomputes the button state and restores the group name in the label.
        CheckResearchAvailable();

        ThemeData themeSelected = ThemeController.SharedInstance.GetRandomLockedTheme(selectedThemeType);

        // With no locked theme left, nothing is charged or unlocked and no popup appears.
        if (themeSelected != null)
        {
            PlayerDataController.SharedInstance.playerMoney.takeMoney(100, 0);
            SoundManager.SharedInstance.PlaySound(SoundKeys.sell);
            themeSelected.UnlockTheme();
            yield return new WaitForSeconds(0.5f);
            SoundManager.SharedInstance.PlaySound(SoundKeys.discover);
            PopupManager.SharedInstance.Display(PopupTemplateName.SimpleImage,
                new List<PopupButton>() {
                    new PopupButton(ButtonThemes.None, "", null),
                    new PopupButton(ButtonThemes.Normal, "CLOSE", null)},
                    new List<string>() { "Research Complete!", "New <b>" + selectedThemeName.ToUpper() + "</b> item unlocked." },
                    new List<Sprite>() { themeSelected.icon });
            // Rebuilds previews and list so the newly unlocked theme gets a swatch button.
            Init();
        }
    }
}
