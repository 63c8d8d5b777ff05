using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Sets the width of the outside's background's scroll rect's content's width such that the background /not/ scrollable
/// for a given aspect ratio. We want portrait orientation to work exactly the same as in landscape orientation.
/// 
/// So, for the content (viewed in landscape) to display identically, we need its width set such that regardless of the
/// aspect ratio, there will always be the same amount of tilable background. This does not impose a size limit, as scroll rects
/// with content don't need to be scrollable.
/// 
/// Furthermore, the content's height needs to be a constant maintained ratio between the background height and the
/// scroll rect height, to account for the Scroll Rect Fixed Size Setter.
/// </summary>
[ExecuteAlways]
public class OutsideSceneContentSizeSetter : MonoBehaviour
{
    public ScrollRect scrollRect;
    public RectTransform outsideBG;


    private void Start()
    {
        SetContentWidthForAspectRatio();
    }

    private void SetContentWidthForAspectRatio()
    {
        // The content's height is used as the target; content width alone is set below.
        float viewportHeight = scrollRect.content.rect.height;

        float bgHeight = outsideBG.rect.height;
        float bgWidth = outsideBG.rect.width;
        // Example: content 1080 tall and background 540 tall gives a ratio of 2, so the background
        // is drawn at double scale.
        float heightRatio = viewportHeight / bgHeight;
        outsideBG.transform.localScale = heightRatio * Vector3.one;

        float assumedBGWidth = bgWidth * heightRatio;
        // Content width equals the scaled background width, e.g. 1920 x 2 = 3840. A y of 0 leaves
        // the content height to its anchors.
        scrollRect.content.sizeDelta = new Vector2(assumedBGWidth, 0);
    }
}
