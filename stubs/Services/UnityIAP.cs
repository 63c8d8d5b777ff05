// Stand-in for Unity IAP (UnityEngine.Purchasing) as the game's monetization code uses it: the
// store knows no product, so nothing is ever owned. Product and PurchaseEventArgs cannot be made
// outside this stand-in.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
    }

    public class Product
    {
        internal Product()
        {
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class CodelessIAPStoreListener
    {
        private static CodelessIAPStoreListener s_instance;

        private CodelessIAPStoreListener()
        {
        }

        public static CodelessIAPStoreListener Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new CodelessIAPStoreListener();
                return s_instance;
            }
        }

        // No product is known, so none is owned.
        public Product GetProduct(string productId)
        {
            return null;
        }
    }
}
