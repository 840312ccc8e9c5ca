/*
 * init hands the seven product IDs to Unity Purchasing, the no-ads one as non-consumable, and the
 * store answers through the IStoreListener callbacks. OnInitialized stores the controller that
 * BuyProductID and getLocalizedPriceById need, and ProcessPurchase turns the bought ID into a
 * presenter reward. Until the controller arrives, a buy reports a connection error and a price is
 * an empty string.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace inAppManager
{
    /// <summary>
    /// The store side of the menu: sets the products up with the store, starts purchases and hands
    /// what was bought to the presenter.
    /// </summary>
    public class InAppManager : MonoBehaviour, IStoreListener
    {
        public string sMoney100k = "smoney100k";
        public string sMoney500k = "smoney500k";
        public string sMoney2m = "smoney2m";
        public string hMoney50 = "hmoney50";
        public string hMoney200 = "hmoney200";
        public string hMoney1000 = "hmoney1000";
        public string pNoAds = "noads";

        IMainMenuPresenter presenter;
        IStoreController controller;

        public void init(IMainMenuPresenter presenter)
        {
            this.presenter = presenter;
            // Once the controller is set, a later init only swaps the presenter.
            if (controller != null)
                return;
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string id in new[] { sMoney100k, sMoney500k, sMoney2m, hMoney50, hMoney200, hMoney1000 })
                builder.AddProduct(id, ProductType.Consumable);
            builder.AddProduct(pNoAds, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyProductID(string productId)
        {
            // There is no controller to buy through before OnInitialized, or after a failed
            // initialization.
            if (controller == null)
            {
                presenter.inAppConnectionError();
                return;
            }
            controller.InitiatePurchase(controller.products.WithID(productId));
        }

        public string getLocalizedPriceById(string productId)
        {
            Product product = controller != null ? controller.products.WithID(productId) : null;
            return product != null ? product.metadata.localizedPriceString : string.Empty;
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Store init failed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            string id = args.purchasedProduct.definition.id;
            // Each consumable ID gives its fixed amount, e.g. smoney500k gives 500000 soft money;
            // an ID matching none is still completed, with no reward.
            if (id == sMoney100k) presenter.inAppBoughtSoft(100000);
            else if (id == sMoney500k) presenter.inAppBoughtSoft(500000);
            else if (id == sMoney2m) presenter.inAppBoughtSoft(2000000);
            else if (id == hMoney50) presenter.inAppBoughtHard(50);
            else if (id == hMoney200) presenter.inAppBoughtHard(200);
            else if (id == hMoney1000) presenter.inAppBoughtHard(1000);
            else if (id == pNoAds) presenter.adRemoved();
            // Complete tells the store the purchase has been handled.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("Purchase failed: " + reason);
            // Any failure reason, a cancellation included, shows the same error as a store that
            // never initialized.
            presenter.inAppConnectionError();
        }
    }
}
