// Stand-in for the OpenIAB in-app billing plug-in (namespace OnePF): answers unpaid, no SKU owned unless a test says so, every purchase fails.
using System;
using System.Collections.Generic;

namespace OnePF
{
    /// <summary>
    /// Only storeKeys is present here; OpenIAB's Options has further settings.
    /// </summary>
    public class Options
    {
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    /// <summary>
    /// Only the SKU is kept here; OpenIAB's Purchase also carries the order id, token, developer
    /// payload and other fields.
    /// </summary>
    public class Purchase
    {
        public string Sku { get; private set; }

        internal Purchase(string sku)
        {
            Sku = sku;
        }

        public override string ToString()
        {
            return "Purchase(" + Sku + ")";
        }
    }

    public class Inventory
    {
        private readonly List<string> _OwnedSkus;

        internal Inventory(IEnumerable<string> ownedSkus)
        {
            _OwnedSkus = new List<string>(ownedSkus);
        }

        public List<string> GetAllOwnedSkus()
        {
            return new List<string>(_OwnedSkus);
        }
    }

    /// <summary>The plug-in's answers, raised synchronously from the OpenIAB calls.</summary>
    public class OpenIABEventManager
    {
        // The unpaid stand-in never raises the success, consume and restore events.
#pragma warning disable 0067, 0414
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action<string> transactionRestoredEvent;
        public static event Action<string> restoreFailedEvent;
        public static event Action restoreSucceededEvent;
#pragma warning restore 0067, 0414

        internal static void RaiseBillingSupported()
        {
            if (billingSupportedEvent != null) billingSupportedEvent();
        }

        internal static void RaiseQueryInventorySucceeded(Inventory inventory)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory);
        }

        internal static void RaiseQueryInventoryFailed(string error)
        {
            if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error);
        }

        internal static void RaisePurchaseFailed(string error)
        {
            if (purchaseFailedEvent != null) purchaseFailedEvent(error);
        }

        internal static void Clear()
        {
            billingSupportedEvent = null;
            billingNotSupportedEvent = null;
            queryInventorySucceededEvent = null;
            queryInventoryFailedEvent = null;
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null;
            consumePurchaseFailedEvent = null;
            transactionRestoredEvent = null;
            restoreFailedEvent = null;
            restoreSucceededEvent = null;
        }
    }

    public class OpenIAB
    {
        private static readonly Dictionary<string, string> _StoreSkus = new Dictionary<string, string>();
        private static readonly List<string> _OwnedSkus = new List<string>();

        /// <summary>Tests only: the next inventory queries fail (the store cannot be reached).</summary>
        public static bool QueryInventoryFailsForTest;

        /// <summary>Tests only: the SKUs (the game's names, e.g. "Christmas tree") the inventory owns.</summary>
        public static void SetOwnedSkusForTest(params string[] skus)
        {
            _OwnedSkus.Clear();
            _OwnedSkus.AddRange(skus);
        }

        /// <summary>Clears mappings, owned SKUs, the failure flag and every event subscription.</summary>
        public static void Reset()
        {
            _StoreSkus.Clear();
            _OwnedSkus.Clear();
            QueryInventoryFailsForTest = false;
            OpenIABEventManager.Clear();
        }

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            _StoreSkus[storeName + "/" + sku] = storeSku;
        }

        public static void init(Options options)
        {
            // The options and their store keys are ignored, and billing is always reported
            // supported, unlike OpenIAB, which binds to a store and can raise
            // billingNotSupportedEvent.
            OpenIABEventManager.RaiseBillingSupported();
        }

        public static void queryInventory()
        {
            if (QueryInventoryFailsForTest)
            {
                OpenIABEventManager.RaiseQueryInventoryFailed("Error refreshing inventory (querying owned items).");
            }
            else
            {
                OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(_OwnedSkus));
            }
        }

        /// <summary>Asks the store for the mapped store SKU; the purchase is never paid.</summary>
        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            string storeSku;
            if (!_StoreSkus.TryGetValue(OpenIAB_Android.STORE_GOOGLE + "/" + sku, out storeSku))
            {
                storeSku = sku;
            }
            UnityEngine.Host.Device("purchase " + storeSku);
            OpenIABEventManager.RaisePurchaseFailed("Purchase failed: " + storeSku + " was not paid.");
        }
    }
}
