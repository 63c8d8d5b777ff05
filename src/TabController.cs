/*
 * Tab group controllers. The non-generic base lets a button call back into its group without
 * knowing the connection type. The generic class wires its buttons to itself, deselects siblings
 * when one tab is selected, and tells listeners which connection is selected.
 */
using UnityEngine;

public abstract class TabController : MonoBehaviour
{
    public abstract void TriggerUpdate();
    public abstract void SelectTab(TabButton tabButton);
}

public class TabController<T> : TabController where T : TabConnection
{
    public T[] tabConnections;

    public delegate void OnTabUpdateEvent(T tabCon);
    public event OnTabUpdateEvent OnTabUpdate;

    private void OnEnable()
    {
        // Gives each button its back-reference, which Select and ButtonSound use, so this must run
        // before the buttons are pressed.
        foreach (T tabCon in tabConnections)
        {
            tabCon.tabButton.tabController = this;
        }
    }

    public override void TriggerUpdate()
    {
        // Stays null when no tab is selected, so listeners get null; only the first selected
        // connection is reported.
        T selectedCon = default(T);
        foreach (T tabCon in tabConnections)
        {
            if(tabCon.tabButton.isSelected)
            {
                selectedCon = tabCon;
                break;
            }
        }

        if(OnTabUpdate != null)
            OnTabUpdate(selectedCon);
    }

    public void DisableTabFilters()
    {
        foreach (T tabCon in tabConnections)
        {
            if (tabCon.tabButton.isSelected)
            {
                tabCon.tabButton.Deselect();
            }
        }

        // Notifies listeners of the now-empty selection.
        TriggerUpdate();
    }

    /// <summary>
    /// Only deselects the other tabs and raises no update itself; listeners hear of the change
    /// through TriggerUpdate.
    /// </summary>
    public override void SelectTab(TabButton tabButton)
    {
        foreach (T tabCon in tabConnections)
        {
            if (tabCon.tabButton != tabButton && tabCon.tabButton.isSelected)
                tabCon.tabButton.Deselect();
        }
    }
}
