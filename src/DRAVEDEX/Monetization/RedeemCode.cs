using System.Collections.Generic;
using UnityEngine;
using DRAVEDEX.UI.PopupManagerSystem;

namespace DRAVEDEX.Monetization
{
    /// <summary>
    /// Sends a redeem code to the game's code service, which checks it and registers what it grants;
    /// the game itself grants nothing and only tells the player the answer.
    /// </summary>
    public class RedeemCode : MonoBehaviour
    {
        public static RedeemCode SharedInstance;

        void Awake()
        {
            SharedInstance = this;
        }

        public void ProcessRedeemCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                DisplayMessage("Redeem Code", "Please enter a code.");
                return;
            }

            Debug.Log("Checking redeem code...");
            RedeemService.Redeem(code, OnRedeemResult);
        }

        void OnRedeemResult(bool valid)
        {
            if (valid)
                DisplayMessage("Code Redeemed", "Your code has been redeemed.");
            else
                DisplayMessage("Invalid Code", "The code you entered is not valid.");
        }

        void DisplayMessage(string title, string text)
        {
            PopupManager.SharedInstance.Display(PopupTemplateName.SimpleTitle, new List<PopupButton>() {
                new PopupButton(ButtonThemes.None, ""),
                new PopupButton(ButtonThemes.Normal, "OKAY") },
                new List<string>() { title, text });
        }
    }
}
