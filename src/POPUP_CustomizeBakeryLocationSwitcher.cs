/*
 * Sets up the bakery customization popup. Each time it opens, it shows the inside or outside
 * option set according to the current main state and hides the premium banner in the paid build.
 * The premium theme count is read only once, in Start. Leaving the popup calls the theme
 * controller's release step.
 */
using UnityEngine;
using TMPro;
using DRAVEDEX.Game;
public class POPUP_CustomizeBakeryLocationSwitcher : MonoBehaviour
{
    public GameObject objOptionsInside;
    public GameObject objOptionsOutside;
    public GameObject objPremiumBanner;
    public TextMeshProUGUI textPremiumBanner;
    int premiumCount;
    private void Start()
    {
        premiumCount = ThemeController.SharedInstance.CountAllPremiumThemes();
        textPremiumBanner.text = $"+<b>{premiumCount}</b> customizations with Premium";
    }
    private void OnEnable()
    {
        if (MainStateController.SharedInstance.isState(MainStateKeys.outside))
        {
            objOptionsInside.SetActive(false);
            objOptionsOutside.SetActive(true);
        }
        else
        {
            objOptionsInside.SetActive(true);
            objOptionsOutside.SetActive(false);
        }
        objPremiumBanner.SetActive(!GameController.PAID_VERSION_MODE);

    }

    public void OnExitPopup()
    {
        ThemeController.SharedInstance.ReleaseIfNotActive();
    }
}
