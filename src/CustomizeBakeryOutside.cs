/*
 * Outside variant of the customization panel: it saves as Outside, starts on Doors, and handles
 * previews and premium checks for doors, awnings, windows and buildings. While enabled it routes
 * tab changes to HandleOnTabUpdate, and it never reports an override.
 */
using UnityEngine;

public class CustomizeBakeryOutside : CustomizeBakery
{
    public TabControllerCustomizeBakery tabController;
    protected override void Awake()
    {
        // Set before base.Awake so Init later builds the Doors list.
        customizeType = CustomizeType.Outside;
        selectedThemeType = ThemeController.ThemeCategory.Doors;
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
        base.HandleOnTabUpdate(category);
    }

    protected override bool IsOverrideActive()
    {
        return false;
    }

    protected override void ResetPreviews()
    {
        ThemeController.SharedInstance.Doors.ResetPreview();
        ThemeController.SharedInstance.Awnings.ResetPreview();
        ThemeController.SharedInstance.Windows.ResetPreview();
        ThemeController.SharedInstance.Buildings.ResetPreview();
    }

    protected override bool isPremiumThemeSelected()
    {
        // True as soon as any of the four groups has a previewed theme that requires premium.
        if (ThemeController.SharedInstance.Doors.CurrentTheme(true).requiresPremium) return true;
        if (ThemeController.SharedInstance.Awnings.CurrentTheme(true).requiresPremium) return true;
        if (ThemeController.SharedInstance.Windows.CurrentTheme(true).requiresPremium) return true;
        if (ThemeController.SharedInstance.Buildings.CurrentTheme(true).requiresPremium) return true;
        return false;
    }
}
