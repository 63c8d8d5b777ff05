/*
 * Popup that reads a typed code and either plays an ad, for one special code, or passes the code
 * to RedeemCode; after either path it clears the field and starts the exit animations.
 */
using UnityEngine;
using UnityEngine.UI;
using DRAVEDEX;
using DRAVEDEX.Device;
using DRAVEDEX.Monetization;

public class POPUP_RedeemCode : MonoBehaviour
{
    public InputField codeInput;

    public Animator fadeAnimator;
    public Animator popupAnimator;

    public void ButtonClosePopup()
    {
        fadeAnimator.SetTrigger("Exit");
        popupAnimator.SetTrigger("Exit");
    }

    public void ButtonSubmitRedeemCode()
    {
        // The comparison is made in lower case, so the special code matches in any capitalisation;
        // all other text goes to ProcessRedeemCode unchanged.
        if(codeInput.text.ToLower() == "vad")
        {
            AdvertManager.Instance.PlayVungleAd();
        }
        else
            RedeemCode.SharedInstance.ProcessRedeemCode(codeInput.text);

        codeInput.text = "";
        ButtonClosePopup();
    }
}
