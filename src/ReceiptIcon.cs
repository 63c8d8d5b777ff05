/*
 * Sets a receipt icon's image and its check, cross and line overlays.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceiptIcon : MonoBehaviour
{
    public GameObject objCheck;
    public GameObject objCross;
    public GameObject objLine;

    /// <summary>
    /// A null sprite keeps the current image. Cancel wins over check and shows the cross and line;
    /// check alone shows only the tick; neither flag hides all three.
    /// </summary>
    public void SetIcon(Sprite sprite, bool check, bool cancel)
    {
        if (sprite != null)
        {
            GetComponent<Image>().sprite = sprite;
        }
        if (cancel)
        {
            objCross.SetActive(true);
            objLine.SetActive(true);
            objCheck.SetActive(false);
        } 
        else
        {
            if (check)
            {
                objCross.SetActive(false);
                objLine.SetActive(false);
                objCheck.SetActive(true);
            }
            else
            {
                objCross.SetActive(false);
                objLine.SetActive(false);
                objCheck.SetActive(false);
            }
        }

    }

}
