/*
 * Inside variant of the customization panel: it saves as Inside, starts on Walls, and handles
 * previews and premium checks for walls, lights, counter tops and front panels. While enabled it
 * routes tab changes to HandleOnTabUpdate. When walls have an override, the walls list stays empty
 * and a message is shown instead.
 */
using DRAVEDEX.UI.PopupManagerSystem;
using UnityEngine;

public class CustomizeBakeryInside : CustomizeBakery
{
    public TabControllerCustomizeBakery tabController;
    public GameObject objWallpaperOverrideMessage;

    protected override void Awake()
    {
        // Set before base.Awake so Init later builds the Walls list.
        customizeType = CustomizeType.Inside;
        selectedThemeType = ThemeController.ThemeCategory.Walls;
        base.Awake();
    }

    protected override void OnEnable()
    {
        tabController.OnTabUpdate += HandleOnTabUpdate;
        base.OnEnable();
    }

    private void OnDisable()
    {
        // Null check lets teardown run when the tab controller is already gone.
        if (tabController != null)
            tabController.OnTabUpdate -= HandleOnTabUpdate;
    }

    protected override void HandleOnTabUpdate(ThemeController.ThemeCategory category)
    {
        // Hidden on every tab change; IsOverrideActive shows it again only for Walls under an
        // override.
        objWallpaperOverrideMessage.SetActive(false);
        base.HandleOnTabUpdate(category);
    }

    protected override bool IsOverrideActive()
    {
        if (selectedThemeType == ThemeController.ThemeCategory.Walls && ThemeController.SharedInstance.HasOverride_Walls)
        {
            objWallpaperOverrideMessage.SetActive(true);
            return true;
        }
        return false;
    }

    protected override void ResetPreviews()
    {
        ThemeController.SharedInstance.Walls.ResetPreview();
        ThemeController.SharedInstance.Lights.ResetPreview();
        ThemeController.SharedInstance.CounterTops.ResetPreview();
        ThemeController.SharedInstance.FrontPanels.ResetPreview();
    }

    protected override bool isPremiumThemeSelected()
    {
        // True as soon as any of the four groups has a previewed theme that requires premium.
        if (ThemeController.SharedInstance.Walls.CurrentTheme(true).requiresPremium) return true;
        if (ThemeController.SharedInstance.Lights.CurrentTheme(true).requiresPremium) return true;
        if (ThemeController.SharedInstance.CounterTops.CurrentTheme(true).requiresPremium) return true;
        if (ThemeController.SharedInstance.FrontPanels.CurrentTheme(true).requiresPremium) return true;
        return false;
    }
}
