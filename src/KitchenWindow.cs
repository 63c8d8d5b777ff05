/*
 * Each time the window is enabled, it shows the winter window sprite if the current weather is
 * snow and the normal sprite otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class KitchenWindow : MonoBehaviour
{
    public Image windowImage;
    public Sprite windowNormal;
    public Sprite windowWinter;

    void OnEnable()
    {
        if(FXController.SharedInstance.currentWeather == FXController.Weather.Snow)
        {
            windowImage.sprite = windowWinter;
        }
        else
        {
            windowImage.sprite = windowNormal;
        }
    }
}
