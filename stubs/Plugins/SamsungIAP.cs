// Stand-in for the Samsung IAP Unity plugin (not the maker's code): answers through SamsungIAPAgent's events; a purchase is cancelled unless a test marked the product as paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SamsungIAPItem
{
	public string sku;
	public string title;
	public string description;
	public string price;
	public string currency;
}

public class SamsungIAPReceipt
{
	public string sku;
	public long purchaseTime;
	public string orderId;
	public string purchaseToken;
	public int purchaseState;
	public string packageName;
	public string originalJson;
	public string developerPayload;
}

public class SamsungIAP
{
	static SamsungIAP instance;
	static readonly List<SamsungIAPItem> catalogue = new List<SamsungIAPItem>();
	static readonly HashSet<string> paid = new HashSet<string>();
	static int orders;

	// The first call starts the store connection; the agent reports billing support on the next frame.
	public static SamsungIAP Instance()
	{
		if (instance == null)
		{
			instance = new SamsungIAP();
			if (UnityEngine.Object.FindObjectOfType<SamsungIAPAgent>() == null)
			{
				GameObject agent = new GameObject("SamsungIAPAgent");
				UnityEngine.Object.DontDestroyOnLoad(agent);
				agent.AddComponent<SamsungIAPAgent>();
			}
		}
		return instance;
	}

	// The store's details of the SKU, null if the store does not know it.
	public SamsungIAPItem GetItemInfo(string sku)
	{
		return catalogue.FirstOrDefault(i => i.sku == sku);
	}

	// The store answers a purchase after its own screen, on a later frame.
	public void Purchase(string sku)
	{
		SamsungIAPAgent.Later(() => Answer(sku));
	}

	static void Answer(string sku)
	{
		if (!paid.Contains(sku))
		{
			SamsungIAPAgent.RaisePurchaseCancelled(sku);
			return;
		}
		string orderId = "SIAP.test." + (++orders);
		SamsungIAPAgent.RaisePurchaseCompleted(new SamsungIAPReceipt
		{
			sku = sku,
			purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
			orderId = orderId,
			purchaseToken = orderId,
			purchaseState = 0,
			originalJson = "{\"sku\":\"" + sku + "\",\"orderId\":\"" + orderId + "\"}",
			developerPayload = ""
		});
	}

	// Host hook of the stand-in (not the plugin's API): the store's items.
	public static void HostSetCatalogue(params SamsungIAPItem[] items)
	{
		catalogue.Clear();
		catalogue.AddRange(items);
	}

	// Test hook of the stand-in (not the plugin's API): the user pays for this item when buying it.
	public static void TestMarkPaid(string sku)
	{
		paid.Add(sku);
	}

	// Test hook of the stand-in (not the plugin's API): forgets the connection, catalogue, payments and subscribers.
	public static void TestReset()
	{
		instance = null;
		catalogue.Clear();
		paid.Clear();
		orders = 0;
		SamsungIAPAgent.ClearEvents();
	}
}

public class SamsungIAPAgent : LaterAnswers<SamsungIAPAgent>
{
#pragma warning disable 0067, 0414 // raised only by a real store
	public static event Action<bool, string> OnBillingSupported;
	public static event Action<bool, string> OnSubscriptionSupported;
	public static event Action OnItemDataReady;
	public static event Action<string> OnOwnedItemReported;
	public static event Action<SamsungIAPReceipt> OnPurchaseCompleted;
	public static event Action<string, string> OnPurchaseFailed;
	public static event Action<string> OnPurchaseCancelled;
	public static event Action<string> OnItemAlreadyOwned;
	public static event Action<string> OnPurchaseCancelledByStore;
	public static event Action<string> OnReceiptPosted;
	public static event Action<string> OnFailedToPostReceipt;
#pragma warning restore 0067, 0414

	void Start()
	{
		if (OnBillingSupported != null) OnBillingSupported(true, "");
		if (OnItemDataReady != null) OnItemDataReady();
	}

	internal static void RaisePurchaseCompleted(SamsungIAPReceipt receipt) { if (OnPurchaseCompleted != null) OnPurchaseCompleted(receipt); }
	internal static void RaisePurchaseCancelled(string sku) { if (OnPurchaseCancelled != null) OnPurchaseCancelled(sku); }

	internal static void ClearEvents()
	{
		answers.Clear();
		OnBillingSupported = null;
		OnSubscriptionSupported = null;
		OnItemDataReady = null;
		OnOwnedItemReported = null;
		OnPurchaseCompleted = null;
		OnPurchaseFailed = null;
		OnPurchaseCancelled = null;
		OnItemAlreadyOwned = null;
		OnPurchaseCancelledByStore = null;
		OnReceiptPosted = null;
		OnFailedToPostReceipt = null;
	}
}
