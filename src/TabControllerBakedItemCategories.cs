/*
 * Baked item tab group whose listeners get the selected category instead of the connection, or
 * Undefined when no tab is selected.
 */
using UnityEngine;

public class TabControllerBakedItemCategories : TabController<TabConnectionBakedItemCategories>
{
    /// <summary>
    /// This type declares its own event and delegate, so subscribers must use this type's
    /// OnTabUpdate; the override below raises only this one.
    /// </summary>
    public event OnTabUpdateEvent OnTabUpdate;
    public delegate void OnTabUpdateEvent(BakedItem.Categories category);

    public override void TriggerUpdate()
    {
        BakedItem.Categories selectedCategory = BakedItem.Categories.Undefined;
        foreach (TabConnectionBakedItemCategories tabCon in tabConnections)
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
