/*
 * Puts a scroll view at a start position each time it is enabled, either snapped to a target
 * RectTransform or set to a fixed contentPos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollDefault : MonoBehaviour
{
    public ScrollRect scrollRect;
    public RectTransform scrollToObject;
    public Vector2 contentPos;

    [HideInInspector]
    public Vector2 savedOffset;

    public bool horizontal = true;

    // private functions
    private void OnEnable()
    {
        StartCoroutine(DelayedInit());
    }

    /// <summary>
    /// Waits until the end of the frame so layout has placed the content and target before
    /// positions are read.
    /// </summary>
    private IEnumerator DelayedInit()
    {
        yield return new WaitForEndOfFrame();
        Init();
    }

    public void Refresh()
    {
        Init();
    }

    public void ChangeScrollToObject(RectTransform rt)
    {
        scrollToObject = rt;
        Refresh();
    }

    private void Init()
    {
        if (scrollRect == null)
        {
            Debug.LogWarning("Unable to scroll as references are not set!");
            return;
        }

        if (scrollToObject != null)
        {
            SnapTo(scrollToObject);
        }
        else
        {
            scrollRect.content.anchoredPosition = contentPos;
        }
    }

    public void SnapTo(RectTransform target, bool updateSavedOffset = true)
    {
        // Forces pending layout so the world positions used below are current.
        Canvas.ForceUpdateCanvases();

        Vector3 dir;
        if (horizontal == true)
        {
            dir = Vector3.right;
        }
        else
        {
            dir = Vector3.up;
        }

        // Offsets the content by the gap between its position and the target's in the view's local
        // space, then multiplies by dir to keep one axis and zero the other: a horizontal gap of
        // (-300, 40) becomes (-300, 0).
        scrollRect.content.anchoredPosition = ((Vector2)scrollRect.transform.InverseTransformPoint(scrollRect.content.position)
            - (Vector2)scrollRect.transform.InverseTransformPoint(target.position))
            * (Vector2)dir;

        if (updateSavedOffset)
        {
            savedOffset = new Vector2(scrollRect.content.anchoredPosition.x, scrollRect.content.anchoredPosition.y);
        }
    }

}
