// Stand-in for the Prime31 Google IAB (Android billing) plugin (not the maker's code): answers through GoogleIABManager's events; a purchase is unpaid unless a test marked the product as paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string description;
	public string price;
	public long priceAmountMicros;
	public string priceCurrencyCode;
}

public class GoogleIAB
{
	static readonly List<GoogleSkuInfo> catalogue = new List<GoogleSkuInfo>();
	static readonly HashSet<string> paid = new HashSet<string>();
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	// Billing setup answers on the next frame, once the caller has subscribed to the events.
	public static void init(string publicKey)
	{
		if (UnityEngine.Object.FindObjectOfType<GoogleIABManager>() == null)
		{
			GameObject manager = new GameObject("GoogleIABManager");
			UnityEngine.Object.DontDestroyOnLoad(manager);
			manager.AddComponent<GoogleIABManager>();
		}
	}

	// The owned (paid, not consumed) purchases and the store's details of the asked SKUs it knows.
	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> found = catalogue.Where(s => skus.Contains(s.productId)).ToList();
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(owned), found);
	}

	// The store answers a purchase after its own screen, on a later frame.
	public static void purchaseProduct(string productId)
	{
		GoogleIABManager.Later(() => Purchase(productId));
	}

	static void Purchase(string productId)
	{
		if (owned.Any(p => p.productId == productId))
			GoogleIABManager.RaisePurchaseFailed("Item Already Owned");
		else if (!paid.Contains(productId))
			GoogleIABManager.RaisePurchaseFailed("User cancelled");
		else
		{
			GooglePurchase purchase = new GooglePurchase { productId = productId };
			owned.Add(purchase);
			GoogleIABManager.RaisePurchaseSucceeded(purchase);
		}
	}

	public static void consumeProduct(string productId)
	{
		GooglePurchase purchase = owned.FirstOrDefault(p => p.productId == productId);
		if (purchase == null)
		{
			GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + productId);
			return;
		}
		owned.Remove(purchase);
		GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
	}

	public static void consumeProducts(string[] productIds)
	{
		foreach (string productId in productIds) consumeProduct(productId);
	}

	// Host hook of the stand-in (not the plugin's API): the store's products, with their title, description and price.
	public static void HostSetCatalogue(params GoogleSkuInfo[] skus)
	{
		catalogue.Clear();
		catalogue.AddRange(skus);
	}

	// Test hook of the stand-in (not the plugin's API): the user pays for this product when buying it.
	public static void TestMarkPaid(string productId)
	{
		paid.Add(productId);
	}

	// Test hook of the stand-in (not the plugin's API): forgets catalogue, payments, purchases and subscribers.
	public static void TestReset()
	{
		catalogue.Clear();
		paid.Clear();
		owned.Clear();
		GoogleIABManager.ClearEvents();
	}
}

public class GoogleIABManager : LaterAnswers<GoogleIABManager>
{
#pragma warning disable 0067, 0414 // raised only by a real store
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
#pragma warning restore 0067, 0414

	void Start()
	{
		if (billingSupportedEvent != null) billingSupportedEvent();
	}

	internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void RaisePurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
	internal static void RaiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }

	internal static void ClearEvents()
	{
		answers.Clear();
		billingSupportedEvent = null;
		billingNotSupportedEvent = null;
		purchaseSucceededEvent = null;
		purchaseFailedEvent = null;
		consumePurchaseSucceededEvent = null;
		consumePurchaseFailedEvent = null;
		queryInventorySucceededEvent = null;
		queryInventoryFailedEvent = null;
	}
}
