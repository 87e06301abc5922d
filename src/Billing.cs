/*
 * Connects the game to in-app billing through OpenIAB. Start picks a public key from the package
 * name, maps in-game names to store SKUs and initialises the library; after that, results arrive
 * only as OpenIABEventManager callbacks. Once billing is reported as supported, the inventory is
 * queried. Owned SKUs are cached in PlayerPrefs as newline-separated text, and that cache is read
 * back if a later query fails. PurchaseProduct starts a purchase, and the other callbacks just log
 * their outcome.
 */
using System;
using System.Collections.Generic;
using TALROVEX;
using UnityEngine;
using Object = System.Object;
using OnePF;


public class Billing : MonoBehaviour {

	/// <summary>
	/// Used only when the plugin reports the release package name in Start; any other package gets
	/// the debug key below.
	/// </summary>
	private const string public_key_release = "YOUR_GOOGLE_PLAY_RELEASE_PUBLIC_KEY";
	private const string public_key_debug = "YOUR_GOOGLE_PLAY_DEBUG_PUBLIC_KEY";

	private String public_key;

	private Inventory _Inventory;

	/// <summary>
	/// One handler per OpenIAB event; OnDisable removes the same set, so a handler added here needs
	/// a matching removal there.
	/// </summary>
	void OnEnable() {
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		OpenIABEventManager.transactionRestoredEvent += transactionRestoredEvent;
		OpenIABEventManager.restoreFailedEvent += restoreFailedEvent;
		OpenIABEventManager.restoreSucceededEvent += restoreSucceededEvent;
	}
	
	void OnDisable() {
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		OpenIABEventManager.transactionRestoredEvent -= transactionRestoredEvent;
		OpenIABEventManager.restoreFailedEvent -= restoreFailedEvent;
		OpenIABEventManager.restoreSucceededEvent -= restoreSucceededEvent;
	}

	// Use this for initialization
	void Start () {
		public_key = UnitySingletons.PluginFacade.getPluginPackageName() == "com.jalnovex.weather3d" ? public_key_release : public_key_debug;
		Kernel.LogInfo("Billing.Start.1: " + UnitySingletons.PluginFacade.getPluginPackageName() + " " + public_key + " ");
		Kernel.LogInfo("Billing.Start.1");
		// The first argument is the in-game name and the third the Google Play SKU. BuyLandmark
		// passes a landmark GameObject's name, so a GameObject named "Statue of Liberty" buys
		// "statue_of_liberty".
		OpenIAB.mapSku("Christmas tree", OpenIAB_Android.STORE_GOOGLE, "christmas_tree");
		OpenIAB.mapSku("Statue of Liberty", OpenIAB_Android.STORE_GOOGLE, "statue_of_liberty");
		OpenIAB.mapSku("Nothing", OpenIAB_Android.STORE_GOOGLE, "ztest_1");
		OnEnable();
		Init();
		Kernel.LogInfo("Billing.Start.2");
	}

	/// <summary>
	/// The key dictionary has one entry, for the Google store; OpenIAB reports back through
	/// billingSupportedEvent or billingNotSupportedEvent.
	/// </summary>
	private void Init() {
		Kernel.LogInfo("Billing.Init.1");
		var options = new Options();
		options.storeKeys = new Dictionary<string, string> {
			{OpenIAB_Android.STORE_GOOGLE, public_key}
		};
		OpenIAB.init(options);
		Kernel.LogInfo("Billing.Init.2");
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// The name should be one mapped in Start; the second argument, the developer payload, is left
	/// empty. The outcome arrives as purchaseSucceededEvent or purchaseFailedEvent.
	/// </summary>
	public void PurchaseProduct(String name) {
		Kernel.LogInfo("PurchaseProduct: " + name);
		OpenIAB.purchaseProduct(name, String.Empty);
	}
	//-----------------------------EVENTS LISTENER-------------------------------
	private void queryInventorySucceededEvent(Inventory inventory) {
		Kernel.LogInfo("Inventory");
		string items = String.Empty;
		foreach(var name in inventory.GetAllOwnedSkus()) {
			// Each SKU gets a trailing newline, so two owned items "a" and "b" give "a\nb\n",
			// which overwrites the cache read by queryInventoryFailedEvent.
			items += name + "\n";
			SetLandmarkAsPurchased(name);
		}
		PlayerPrefs.SetString("purchased_items", items);
		Kernel.LogInfo("Inventory: " + items);
	}

	private void queryInventoryFailedEvent(String error) {
		Kernel.LogInfo("queryInventoryFailedEvent: " + error);
		var items = PlayerPrefs.GetString("purchased_items");
		Kernel.LogInfo("get purchased items from cache: " + items);
		// A missing or empty cache does nothing; otherwise the trailing newline makes Split return
		// a final empty entry, which is passed on like the rest.
		if (!String.IsNullOrEmpty(items)) {
			var names = items.Split('\n');
			foreach(var name in names)
				SetLandmarkAsPurchased(name);
		}	
	}
	void SetLandmarkAsPurchased(String name) {
		var go = GameObject.Find(name);
	}

	private void purchaseSucceededEvent(Purchase purchase) {
		SetLandmarkAsPurchased(purchase.Sku);
		DebugText.Log("purchaseSucceededEvent: " + purchase.Sku + "\n" + purchase);
		Kernel.LogInfo("purchaseSucceededEvent: SKU:[" + purchase.Sku + "] Purchase: " + purchase);
	}

	private void billingSupportedEvent() {
		Kernel.LogInfo("billingSupportedEvent");
		// The inventory is only queried after billing is confirmed.
		OpenIAB.queryInventory();
	}

	private void billingNotSupportedEvent(String error) {
		Kernel.LogInfo("billingNotSupportedEvent: " + error);
	}

	private void purchaseFailedEvent(String error) {
		Kernel.LogInfo("purchaseFailedEvent: " + error);
	}

	private void consumePurchaseSucceededEvent(Purchase purchase) {
		Kernel.LogInfo("consumePurchaseSucceededEvent: " + purchase);
	}

	private void consumePurchaseFailedEvent(String error) {
		Kernel.LogInfo("consumePurchaseFailedEvent: " + error);
	}

	private void transactionRestoredEvent(String sku) {
		Kernel.LogInfo("transactionRestoredEvent: " + sku);
	}

	private void restoreFailedEvent(String message) {
		Kernel.LogInfo("restoreFailedEvent: " + message);
	}

	private void restoreSucceededEvent() {
		Kernel.LogInfo("restoreSucceededEvent: ");
	}
}
