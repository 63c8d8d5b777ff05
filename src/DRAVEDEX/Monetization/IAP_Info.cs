/*
 * Bundles one purchase outcome as a value type: a failure flag, the Unity IAP product and its
 * failure reason.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace DRAVEDEX.Monetization
{
    // -----------------------------------------------------------------------------------------------------------------
    public struct IAP_Info
    {
        public  bool                    fail;
        public  Product                 product;
        public  PurchaseFailureReason   failureReason;
    }
}
