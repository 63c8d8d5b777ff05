/*
 * Steps the scroll view of the current main state left or right by a fixed distance, and hides its
 * arrow in the outside state. It listens to MainStateController state changes while enabled and
 * stops listening when disabled.
 */
using DRAVEDEX.Game;
using UnityEngine;
using UnityEngine.UI;

public class ScrollButton : MonoBehaviour
{
    public bool LeftButton;

    public ScrollRect bakeryScrollRect;
    public ScrollRect kitchenScrollRect;
    public ScrollRect outsideScrollRect;
    public Image arrowImage;

    public void OnEnable()
    {
        MainStateController.SharedInstance.OnStateChange += HandleOnStateChange;
    }

    public void OnDisable()
    {
        // The null check skips unsubscribing when no shared controller exists.
        if (MainStateController.SharedInstance != null)
        {
            MainStateController.SharedInstance.OnStateChange -= HandleOnStateChange;
        }
    }

    private void HandleOnStateChange()
    {
        // The arrow only updates on state changes, so it keeps its previous visibility until the
        // first change after enabling.
        if (MainStateController.SharedInstance.isState(MainStateKeys.outside))
        {
            arrowImage.gameObject.SetActive(false);
        }
        else
        {
            arrowImage.gameObject.SetActive(true);
        }
    }

    // Called from Button Component
    public void ButtonPress()
    {
        // When none of the three states matches, scrollRect stays null and the press does nothing.
        ScrollRect scrollRect = null;
        if (MainStateController.SharedInstance.isState(MainStateKeys.bakery))
        {
            scrollRect = bakeryScrollRect;
        }
        else if (MainStateController.SharedInstance.isState(MainStateKeys.kitchen))
        {
            scrollRect = kitchenScrollRect;
        }
        else if (MainStateController.SharedInstance.isState(MainStateKeys.outside))
        {
            scrollRect = outsideScrollRect;
        }

        // Scroll functionality
        if (scrollRect != null)
        {
            if (LeftButton == true)
            {
                // stepDistance becomes a fraction of the content width and is clamped to 0-1: with
                // content 5400 wide, one press moves 0.25, so from 0.1 the left button lands on 0.
                float index = scrollRect.horizontalNormalizedPosition - (stepDistance / scrollRect.content.sizeDelta.x);
                if (index < 0)
                {
                    index = 0;
                }
                scrollRect.horizontalNormalizedPosition = index;
            }
            else
            {
                float index = scrollRect.horizontalNormalizedPosition + (stepDistance / scrollRect.content.sizeDelta.x);
                if (index > 1)
                {
                    index = 1;
                }
                scrollRect.horizontalNormalizedPosition = index;
            }
        }

    }

    private const float stepDistance = 1350;
}
