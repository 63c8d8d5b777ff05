/*
 * Extension helpers for linear range mapping, destroying a transform's children, and moving a
 * ScrollRect so a child sits in view.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethods {
    /// <summary>
    /// Maps linearly from from1..to1 onto from2..to2, so 5 in 0..10 becomes 150 in 100..200; values
    /// outside the source range extrapolate.
    /// </summary>
    public static float Remap(this float value, float from1, float to1, float from2, float to2) {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    public static void RemoveChildren(this Transform value) {
        foreach (Transform child in value) {
            Object.Destroy(child.gameObject);
        }
    }

    public static void ScrollToChild(this ScrollRect scrollRect, RectTransform child, Vector2 offset) {
        // Forces a layout update first, so the positions converted into the scroll rect's local
        // space are current.
        Canvas.ForceUpdateCanvases();
        Vector2 contentPos = scrollRect.transform.InverseTransformPoint(scrollRect.content.position);
        Vector2 childPos = scrollRect.transform.InverseTransformPoint(child.position);
        Vector2 target = contentPos - childPos - offset;
        // Axes that cannot scroll keep their current content position.
        if (!scrollRect.horizontal) {
            target.x = scrollRect.content.anchoredPosition.x;
        }
        if (!scrollRect.vertical) {
            target.y = scrollRect.content.anchoredPosition.y;
        }
        scrollRect.content.anchoredPosition = target;
    }
}
