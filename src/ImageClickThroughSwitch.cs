/*
 * Turns raycast hit-testing on or off for every listed Image at once, so that they either catch
 * clicks or let them pass through.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageClickThroughSwitch : MonoBehaviour {
    public List<Image> images = new List<Image>();

    public void RaycastTarget(bool rt) {
        foreach (Image img in images) {
            img.raycastTarget = rt;
        }
    }
}
