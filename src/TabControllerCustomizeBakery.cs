/*
 * Bakery customization tab group whose listeners get the selected theme category, or Undefined
 * when no tab is selected.
 */
using UnityEngine;

public class TabControllerCustomizeBakery : TabController<TabConnectionCustomizeBakery>
{
    /// <summary>
    /// This type declares its own event and delegate, so subscribers must use this type's
    /// OnTabUpdate; the override below raises only this one.
    /// </summary>
    public event OnTabUpdateEvent OnTabUpdate;
    public delegate void OnTabUpdateEvent(ThemeController.ThemeCategory category);

    public override void TriggerUpdate()
    {
        ThemeController.ThemeCategory selectedCategory = ThemeController.ThemeCategory.Undefined;
        foreach (TabConnectionCustomizeBakery tabCon in tabConnections)
        {
            if (tabCon.tabButton.isSelected)
            {
                selectedCategory = tabCon.category;
                break;
            }
        }

        if (OnTabUpdate != null)
            OnTabUpdate(selectedCategory);
    }
}
