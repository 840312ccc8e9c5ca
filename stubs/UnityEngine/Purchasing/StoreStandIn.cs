// Stand-in for the app store behind Unity IAP (UnityEngine.Purchasing, outside code, no store here):
// every purchase is declined (OnPurchaseFailed with PaymentDeclined), unless a test has just called
// StoreStandIn.SucceedNextPurchaseForTest(), which lets that one purchase go through (ProcessPurchase).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public sealed class StoreStandIn : IStoreController, IExtensionProvider
    {
        // The localized price the stand-in store gives every product.
        public const string Price = "$0.99";

        static bool succeedNext;

        readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StoreStandIn(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(d =>
                new Product(d, new ProductMetadata(Price)) { availableToPurchase = true }));
        }

        // For tests only (nothing in the game may call it): the next purchase succeeds.
        public static void SucceedNextPurchaseForTest() { succeedNext = true; }

        public void InitiatePurchase(Product product)
        {
            bool succeed = succeedNext;
            succeedNext = false;
            if (product == null || !product.availableToPurchase)
            {
                Debug.Log("[Store] purchase failed: product unavailable");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
            }
            else if (succeed)
            {
                Debug.Log("[Store] purchase of " + product.definition.id + " went through");
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                Debug.Log("[Store] purchase of " + product.definition.id + " declined");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
