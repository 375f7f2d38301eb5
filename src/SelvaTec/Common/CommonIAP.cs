/*
 * Wraps AppStore purchases behind a lazily created single instance and reports each outcome
 * through events rather than return values. CarPurchase and NoAdPurchase build a product id from
 * the shared prefix and call AppStore.Purchase synchronously. Purchased, AlreadyOwned and every
 * other result each raise a different event. Restore passes on either the owned id list or a
 * failure. The instance is static, so subscribers stay attached until they remove themselves or
 * ReleaseEvent drops them all at once.
 */
using System.Collections.Generic;

namespace SelvaTec.Common
{
    /// <summary>
    /// In-app purchases through the app store: cars and ad removal, and the restore of earlier
    /// purchases. A product id is PRODUCT_PREFIX and the lower-case car model, or "adfree".
    /// </summary>
    public class CommonIAP
    {
        /// <summary>
        /// A product id is this prefix followed by either the lower-cased car model or NO_AD, so a
        /// model "Abc" is bought as the prefix plus "abc".
        /// </summary>
        private const string PRODUCT_PREFIX = "com.example.minicar.";
        private const string NO_AD = "adfree";

        public delegate void CommonIAPDelegate();
        public delegate void CommonIAPProductDelegate(string carModel);
        public delegate void CommonIAPRestoreDelegate(List<string> itemList);

        public event CommonIAPProductDelegate OnCarPurchaseEvent;
        public event CommonIAPProductDelegate OnPurchasedProductEvent;
        public event CommonIAPDelegate OnNoAdPurchaseEvent;
        public event CommonIAPDelegate OnNoAdPurchasedEvent;
        public event CommonIAPDelegate OnPurchaseFailEvent;
        public event CommonIAPRestoreDelegate OnRestoreEvent;
        public event CommonIAPDelegate OnRestoreFailEvent;

        private static CommonIAP _instance;

        public static CommonIAP Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CommonIAP();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Drops every subscriber at once, including those added by other objects, so anyone still
        /// listening must subscribe again after this.
        /// </summary>
        public void ReleaseEvent()
        {
            OnCarPurchaseEvent = null;
            OnPurchasedProductEvent = null;
            OnNoAdPurchaseEvent = null;
            OnNoAdPurchasedEvent = null;
            OnPurchaseFailEvent = null;
            OnRestoreEvent = null;
            OnRestoreFailEvent = null;
        }

        /// <summary>
        /// A bought car raises OnCarPurchaseEvent, one bought before OnPurchasedProductEvent, and
        /// anything else OnPurchaseFailEvent.
        /// </summary>
        public void CarPurchase(string carModel)
        {
            // ToLower makes the id independent of the model's casing, while the events receive
            // carModel unlowered. A null carModel throws here before any event is raised.
            switch (AppStore.Purchase(PRODUCT_PREFIX + carModel.ToLower()))
            {
                case AppStore.Result.Purchased:
                    if (OnCarPurchaseEvent != null)
                        OnCarPurchaseEvent(carModel);
                    break;
                case AppStore.Result.AlreadyOwned:
                    if (OnPurchasedProductEvent != null)
                        OnPurchasedProductEvent(carModel);
                    break;
                // Any AppStore.Result value other than Purchased or AlreadyOwned counts as a
                // failure.
                default:
                    purchaseFail();
                    break;
            }
        }

        public void NoAdPurchase()
        {
            switch (AppStore.Purchase(PRODUCT_PREFIX + NO_AD))
            {
                case AppStore.Result.Purchased:
                    if (OnNoAdPurchaseEvent != null)
                        OnNoAdPurchaseEvent();
                    break;
                case AppStore.Result.AlreadyOwned:
                    if (OnNoAdPurchasedEvent != null)
                        OnNoAdPurchasedEvent();
                    break;
                default:
                    purchaseFail();
                    break;
            }
        }

        /// <summary>
        /// Both purchase paths share this, so a failed car purchase and a failed ad-removal
        /// purchase raise the same parameterless event.
        /// </summary>
        private void purchaseFail()
        {
            if (OnPurchaseFailEvent != null)
                OnPurchaseFailEvent();
        }

        /// <summary>
        /// Hands on the product ids the account owns; a store that cannot answer raises
        /// OnRestoreFailEvent.
        /// </summary>
        public void Restore()
        {
            // A null list means the store could not answer. An empty list counts as success with
            // nothing owned and still reaches OnRestoreEvent.
            List<string> itemList = AppStore.Restore();
            if (itemList == null)
            {
                if (OnRestoreFailEvent != null)
                    OnRestoreFailEvent();
            }
            else if (OnRestoreEvent != null)
            {
                OnRestoreEvent(itemList);
            }
        }
    }
}
