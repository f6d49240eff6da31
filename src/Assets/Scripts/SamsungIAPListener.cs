/*
 * Keeps one listener alive across scene loads, calls SamsungIAP.Instance once, and attaches
 * logging handlers to eleven static SamsungIAPAgent events. Awake enforces a single instance
 * through a static flag, OnEnable and OnDisable pair every subscription with its removal, and each
 * handler writes its arguments to the Unity console while debugging is on.
 */
using UnityEngine;

public class SamsungIAPListener : MonoBehaviour {
	
	/// <summary>
	/// Static, so it is shared by every copy of this component; the first Awake sets it and nothing
	/// here clears it, so every later copy destroys itself.
	/// </summary>
	private static bool _instanceFound = false;
	/// <summary>
	/// Gates all logging in the handlers below; with it false they do nothing.
	/// </summary>
	private bool _debug = true;
	
	void Awake () {
		if (_instanceFound) {
			// Destroys the whole GameObject, not just this component, and returns before Instance
			// is reached.
			Destroy (gameObject);
			return;
		}

		_instanceFound = true;
		// Passing the component keeps its GameObject across scene loads, so the subscriptions made
		// in OnEnable stay live.
		DontDestroyOnLoad(this);
		
		SamsungIAP.Instance();
	}
	
	void OnEnable () {
		SamsungIAPAgent.OnBillingSupported += OnBillingSupported;
		SamsungIAPAgent.OnSubscriptionSupported += OnSubscriptionSupported;
		SamsungIAPAgent.OnItemDataReady += OnItemDataReady;
		SamsungIAPAgent.OnOwnedItemReported += OnOwnedItemReported;
		SamsungIAPAgent.OnPurchaseCompleted += OnPurchaseCompleted;
		SamsungIAPAgent.OnPurchaseFailed += OnPurchaseFailed;
		SamsungIAPAgent.OnPurchaseCancelled += OnPurchaseCancelled;
		SamsungIAPAgent.OnItemAlreadyOwned += OnItemAlreadyOwned;
		SamsungIAPAgent.OnPurchaseCancelledByStore += OnPurchaseCancelledByStore;
		SamsungIAPAgent.OnReceiptPosted += OnReceiptPosted;
		SamsungIAPAgent.OnFailedToPostReceipt += OnFailedToPostReceipt;
	}
	
	/// <summary>
	/// Removes exactly the handlers added in OnEnable, so a disabled or destroyed listener leaves
	/// no delegates on the static events.
	/// </summary>
	void OnDisable () {
		SamsungIAPAgent.OnBillingSupported -= OnBillingSupported;
		SamsungIAPAgent.OnSubscriptionSupported -= OnSubscriptionSupported;
		SamsungIAPAgent.OnItemDataReady -= OnItemDataReady;
		SamsungIAPAgent.OnOwnedItemReported -= OnOwnedItemReported;
		SamsungIAPAgent.OnPurchaseCompleted -= OnPurchaseCompleted;
		SamsungIAPAgent.OnPurchaseFailed -= OnPurchaseFailed;
		SamsungIAPAgent.OnPurchaseCancelled -= OnPurchaseCancelled;
		SamsungIAPAgent.OnItemAlreadyOwned -= OnItemAlreadyOwned;
		SamsungIAPAgent.OnPurchaseCancelledByStore -= OnPurchaseCancelledByStore;
		SamsungIAPAgent.OnReceiptPosted -= OnReceiptPosted;
		SamsungIAPAgent.OnFailedToPostReceipt -= OnFailedToPostReceipt;
	}
	
	void OnBillingSupported (bool supported, string response) {
		if (_debug) {
			Debug.Log(GetType().ToString () + " - OnBillingSupported: supported -> " + supported.ToString () + ", response -> " + response);
		}
	}
	
	void OnSubscriptionSupported (bool supported, string response) {
		if (_debug) {
			Debug.Log(GetType().ToString () + " - OnSubscriptionSupported: supported -> " + supported.ToString () + ", response -> " + response);
		}
	}

	void OnItemDataReady () {
		if (_debug) {
			Debug.Log (GetType().ToString () + " - OnItemDataReady() Fired.");
		}
	}
		
	void OnOwnedItemReported (string sku) {
		if (_debug) {
			Debug.Log (GetType().ToString () + " - OnOwnedItemReported(" + sku + ") Fired.");
		}
	}
	
	/// <summary>
	/// Prints each receipt field on its own line, wrapped in braces, as a single log entry.
	/// </summary>
	void OnPurchaseCompleted (SamsungIAPReceipt receipt) {
		if (_debug) {
			Debug.Log (GetType().ToString () + 
			           " - OnPurchaseCompleted Fired. { \n" + 
			           "sku -> " + receipt.sku + 
			           ", \npurchaseTime -> " + receipt.purchaseTime.ToString () + 
			           ", \norderId -> " + receipt.orderId + 
			           ", \npurchaseToken -> " + receipt.purchaseToken + 
			           ", \npurchaseState -> " + receipt.purchaseState + 
			           ", \npackageName -> " + receipt.packageName + 
			           ", \noriginalJson -> " + receipt.originalJson + 
			           ", \ndeveloperPayload -> " + receipt.developerPayload + " }");
		}
	}
	
	void OnPurchaseFailed (string sku, string err) {
		if (_debug) {
			Debug.Log (GetType().ToString () + " - OnPurchaseFailed Fired. sku -> " + sku + ", err -> " + err);
		}
	}

	void OnPurchaseCancelled (string sku) {		
		if (_debug) {
			Debug.Log (GetType().ToString () + " - OnPurchaseCancelled Fired. sku -> " + sku);
		}				
	}
	
	void OnItemAlreadyOwned (string sku) {
		if (_debug) {
			Debug.Log (GetType().ToString () + " - OnItemAlreadyOwned(" + sku + ") Fired.");
		}
	}
	
	void OnPurchaseCancelledByStore (string sku) {
		if (_debug) {
			Debug.Log (GetType().ToString () + " - OnPurchaseCancelledByStore: sku -> " + sku);
		}
	}
	
	/// <summary>
	/// The server response is logged as received, with no parsing or status check.
	/// </summary>
	void OnReceiptPosted (string response) {
		if (_debug) {
			Debug.Log (GetType().ToString () + " - OnReceiptPosted Fired. Server Response: " + response);
		}
	}
	
	void OnFailedToPostReceipt (string err) {
		if (_debug) {
			Debug.Log (GetType().ToString () + " - OnFailedToPostReceipt Fired. Err: " + err);
		}
	}	
}
