/*
 * Forwards a button press to OnPressEvent; category is not read here.
 */
using UnityEngine;
using UnityEngine.Events;

public class RecipeCategoryButton : MonoBehaviour
{
    public BakedItem.Categories category;
    public UnityEvent OnPressEvent;
    public void ButtonPress()
    {
        OnPressEvent.Invoke();
    }
}
