using UnityEngine;
using UnityEngine.Purchasing;
using Steamworks;

namespace DRAVEDEX.Monetization
{
    /// <summary>
    /// Provides an API for validating purchases.
    /// </summary>
    public class IAP_Validator
    {
        public static bool IsValid(Product product, bool defaultValidity = true)
        {
            return defaultValidity;
        }

        public static bool IsValid(PurchaseEventArgs e, bool defaultValidity = true)
        {
            return IsValid(e.purchasedProduct, defaultValidity);
        }

        // NOTE: Use when just want to check IsOwned and can't rely on a Product object reference
        public static bool IsOwned(string productID, bool defaultValidity = true)
        {
            // IsOwned looks the product up by ID in the codeless IAP catalog.
            Product product = CodelessIAPStoreListener.Instance.GetProduct(productID);
            if (product != null)
            {
                return IsValid(product, defaultValidity);
            }
            else
            {
                Debug.LogWarning("Product is null");
                // An ID missing from the catalog gives the caller's default, not false.
                return defaultValidity;
            }
        }

        public static bool IsOwned(uint appID)
        {
            // This overload asks Steam whether the DLC with this app ID is installed.
            return SteamApps.BIsDlcInstalled(new AppId_t(appID));
        }
    }
}
