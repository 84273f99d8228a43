// Stand-in for Prime31's Google In-App Billing plugin (namespace Prime31: GoogleIAB,
// GoogleIABManager's events, GooglePurchase, GoogleSkuInfo); also declares the P31RestKit
// namespace that src only imports.
// Billing answers unpaid: init accepts any key (it is kept as given, never checked),
// queryInventory reports nothing owned, and every purchaseProduct fails through
// GoogleIABManager.purchaseFailedEvent. Only a test's own call may change that, through
// GoogleIAB.testApprovePurchases (default false). Events are raised at once, inside the call.

using System;
using System.Collections.Generic;

namespace Prime31
{
    public class GooglePurchase
    {
        public enum GooglePurchaseState
        {
            Purchased,
            Canceled,
            Refunded
        }

        public string productId;
        public string type;
        public GooglePurchaseState purchaseState;
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string title;
        public string price;
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;

        internal static void RaiseBillingSupported()
        {
            if (billingSupportedEvent != null) billingSupportedEvent();
        }

        internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
        }

        internal static void RaiseQueryInventoryFailed(string error)
        {
            if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error);
        }

        internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
        {
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
        }

        internal static void RaisePurchaseFailed(string error, int response)
        {
            if (purchaseFailedEvent != null) purchaseFailedEvent(error, response);
        }
    }

    public static class GoogleIAB
    {
        /// <summary>Google Play's answer for "item unavailable".</summary>
        public const int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;

        /// <summary>
        /// Test hook, default false (unpaid). Only a test sets it: when true, purchaseProduct
        /// succeeds and the product is owned for later queryInventory calls.
        /// </summary>
        public static bool testApprovePurchases = false;

        static string publicKey;
        static bool initialized;
        static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

        /// <summary>The key given to the last init, as given (not checked).</summary>
        public static string lastPublicKey
        {
            get { return publicKey; }
        }

        /// <summary>Whether init has been called.</summary>
        public static bool isInitialized
        {
            get { return initialized; }
        }

        /// <summary>Test hook: forgets the key, the init and any test-approved purchases.</summary>
        public static void testReset()
        {
            publicKey = null;
            initialized = false;
            owned.Clear();
            testApprovePurchases = false;
        }

        public static void init(string publicKey)
        {
            GoogleIAB.publicKey = publicKey;
            initialized = true;
            GoogleIABManager.RaiseBillingSupported();
        }

        /// <summary>Reports what is owned among skus: nothing, unless a test approved a purchase.</summary>
        public static void queryInventory(string[] skus)
        {
            if (!initialized)
            {
                GoogleIABManager.RaiseQueryInventoryFailed("billing is not initialized");
                return;
            }

            List<GooglePurchase> purchases = new List<GooglePurchase>();
            if (skus != null)
            {
                for (int i = 0; i < owned.Count; i++)
                {
                    if (Array.IndexOf(skus, owned[i].productId) >= 0)
                    {
                        purchases.Add(owned[i]);
                    }
                }
            }
            // No store is reachable, so there are no product details to report.
            GoogleIABManager.RaiseQueryInventorySucceeded(purchases, new List<GoogleSkuInfo>());
        }

        /// <summary>Fails through purchaseFailedEvent, unless a test set testApprovePurchases.</summary>
        public static void purchaseProduct(string sku)
        {
            if (!initialized)
            {
                GoogleIABManager.RaisePurchaseFailed("billing is not initialized", BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE);
                return;
            }

            if (!testApprovePurchases)
            {
                GoogleIABManager.RaisePurchaseFailed("purchase of " + sku + " is not available: no store here", BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE);
                return;
            }

            GooglePurchase purchase = new GooglePurchase();
            purchase.productId = sku;
            purchase.type = "inapp";
            purchase.purchaseState = GooglePurchase.GooglePurchaseState.Purchased;
            owned.Add(purchase);
            GoogleIABManager.RaisePurchaseSucceeded(purchase);
        }
    }
}

namespace P31RestKit
{
    // A namespace needs a type in it for a using line to resolve.
    internal static class NamespaceMarker { }
}
