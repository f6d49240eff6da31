/*
 * Runs in-app purchasing against either the Samsung store or Google Play, choosing the store from
 * SetupManager.Instance.selectedPlatformType. Callers first register handlers through the
 * Add...Handler methods or the optional callback arguments. They then call
 * RetrieveProductListData, PurchaseItem or RestoreGoogleInAppItem, and the store events wired in
 * OnEnable deliver the results. Product results become StoreKitProduct lists, and purchase results
 * fire OnPurchaseComplete or OnInAppPurchaseFailed. Most result paths set the success events to
 * null after firing them, so those handlers last for one request and must be registered again. The
 * inPurchaseProgressing flag and the shared tempList carry state between a request and its
 * asynchronous reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;



/// <summary>
/// Singleton component: Awake sets Instance on the first copy, and any later copy destroys its own
/// GameObject.
/// </summary>
public class InAppPurchaseManager : MonoBehaviour {

	//variable
	public static InAppPurchaseManager Instance=null;

	public delegate void CallBack();
	public delegate void CallBack2(List<StoreKitProduct> productList);
    /// <summary>
    /// Receives the restore result: true with the owned purchases on success, or false with a null
    /// list from ActivateFailedRestoreEvent on failure.
    /// </summary>
    public delegate void CallBack4(bool isSuccessful, List<GooglePurchase> purchasedList);
    /// <summary>
    /// Fires after a successful purchase on either store and is then set to null, so each handler
    /// runs once per purchase.
    /// </summary>
    public event InAppPurchaseManager.CallBack OnPurchaseComplete;
	public event InAppPurchaseManager.CallBack2 OnRequestInAppDataComplete;
	public event InAppPurchaseManager.CallBack OnRequestInAppDataFailed;
	public event InAppPurchaseManager.CallBack OnInAppPurchaseFailed;
	public event InAppPurchaseManager.CallBack4 OnGoogleRestoreInAppCompleted;

	//private
	private InAppItemDatabase itemDatabase = null;
	/// <summary>
	/// Category ids from the last RetrieveProductListData call. OnGoogleProductListReceived reads
	/// them when the asynchronous reply arrives, so a second request made before that reply
	/// replaces the filter it uses.
	/// </summary>
	private string[] tempList = null;

	/// <summary>
	/// Set when a purchase starts and cleared by every completion, failure, cancel or owned
	/// callback. While it is true, PurchaseItem starts no new purchase.
	/// </summary>
	private bool inPurchaseProgressing = false;
    /// <summary>
    /// Written only by the Samsung OnBillingSupported callback. Samsung product lookups are skipped
    /// with a StoreError message until it becomes true.
    /// </summary>
    public bool isSamsungBillingSupported = false;
    private List<StoreKitProduct> requestedProductList;

    //Google Billing
    public bool isGoogleBillingSupported = false;
    private string GooglePublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";


    #region Processing Setup

    /// <summary>
    /// Because the duplicate check returns before the prefab is instantiated, only the first
    /// instance creates the Samsung agent.
    /// </summary>
    void Awake() {
		
		//Ensure only one instance of this this class is running;
		if (Instance != null) {

			Destroy (gameObject);
			return;
		}

        // The agent prefab is loaded and created on both platforms, not only for the Samsung
        // store.
        Instantiate(Resources.Load("Prefabs/InAppPurchase/SamsungIAPAgent"));

        Instance = this; //make this the main instance of the class.
		Init ();


	}


	/// <summary>
	/// Requires a scene object named exactly "InAppPurchaseManager" that carries an
	/// InAppItemDatabase. Every lookup method below goes through itemDatabase.
	/// </summary>
	void Init(){

		itemDatabase = GameObject.Find ("InAppPurchaseManager").GetComponent (typeof(InAppItemDatabase)) as InAppItemDatabase;
		inPurchaseProgressing = false;

        //For Google purchase
        Debug.Log("Init Google IAB");
        // Google billing is initialised whatever platform is selected. Support is reported later
        // through OnBillingSupported or OnBillingNotSupported.
        GoogleIAB.init(GooglePublicKey);
    }

    #endregion

    #region Private Processing

    /// <summary>
    /// Handlers should be registered before this call. On Samsung the lookup is synchronous and the
    /// result is dispatched before the method returns. On Google the result arrives later through
    /// OnGoogleProductListReceived, and no callback fires if Google billing was not reported as
    /// supported.
    /// </summary>
    public void RetrieveProductListData (int categoryID) {

        tempList = itemDatabase.GetInAppItemIdListByCategory(categoryID);

        for (int i = 0; i < tempList.Length; i++)
        {
            Debug.Log("tempList contain: " + tempList[i]);
        }

        if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.SAMSUNG_STORE)
        {
            if (isSamsungBillingSupported == true)
            {
                List<StoreKitProduct> productList = new List<StoreKitProduct>();
                
                foreach (string productId in tempList)
                {
                    // A single unknown id ends the whole request with an empty list, which takes
                    // the failure path. For example, with ids ["a","b","c"] and no info for "b",
                    // nothing is delivered even though "a" was found.
                    var iap = SamsungIAP.Instance().GetItemInfo(productId);
                    if (iap == null)
                    {
                        OnAllProductListReceived(new List<StoreKitProduct>());
                        return;
                    }

                    // Builds the key set that StoreKitProduct.productFromDictionary reads.
                    // Samsung's currency fills both the symbol and the code, and its price fills
                    // both price and formattedPrice.
                    var productInfo = new Dictionary<string, object>();
                    productInfo["productIdentifier"] = productId;
                    productInfo["localizedTitle"] = iap.title;
                    productInfo["localizedDescription"] = iap.description;
                    productInfo["price"] = iap.price;
                    productInfo["currencySymbol"] = iap.currency;
                    productInfo["currencyCode"] = iap.currency;
                    productInfo["formattedPrice"] = iap.price;

                    productList.Add(StoreKitProduct.productFromDictionary(productInfo));
                }

                OnAllProductListReceived(productList);
            }
            else
            {
                // Only a message is shown here; neither the success nor the failure event fires.
                ShowMessage("StoreError");
            }
        }
        else
        {
            //Setup the callback for this function
            if (isGoogleBillingSupported == true)
            {
                // The handler is added on every request and removes itself when it runs, so
                // repeated requests do not stack it.
                GoogleIABManager.queryInventorySucceededEvent += OnGoogleProductListReceived;
                GoogleIAB.queryInventory(tempList);
            }
            
        }
        
    }

	/// <summary>
	/// Dispatches the Samsung list. A non-empty list fires and clears the success event. An empty
	/// list shows an error, fires and clears the failure event, and also drops the success
	/// handlers.
	/// </summary>
	void OnAllProductListReceived(List<StoreKitProduct> productList){

        Debug.Log("OnRequestInAppDataComplete : Product count is " + productList.Count);

       if (productList.Count > 0) {



			if(OnRequestInAppDataComplete != null)
			{

                Debug.Log("OnRequestInAppDataComplete info: CallBack function calling");
				OnRequestInAppDataComplete(productList);
				OnRequestInAppDataComplete = null;
			}

		} else {


			ShowMessage("Error");

			if (OnRequestInAppDataFailed != null) {
				OnRequestInAppDataFailed ();
				OnRequestInAppDataFailed = null;
			}
				
			OnRequestInAppDataComplete = null;
		}
	}

	/// <summary>
	/// Removing the delegate before adding it keeps a single subscription, so registering the same
	/// handler twice still calls it once.
	/// </summary>
	public void AddProductListRetrieveSuccessHandler(CallBack2 _callback){
		OnRequestInAppDataComplete-= _callback;
		OnRequestInAppDataComplete+= _callback;

	}

	public void AddProductListRetrieveFailedHandler(CallBack _callback){
		OnRequestInAppDataFailed-= _callback;
		OnRequestInAppDataFailed+= _callback;
	}

	/// <summary>
	/// Queries the database twice, once for the log line and once for the return value.
	/// </summary>
	public string GetInAppItemValue(int _categoryID ,int _productID){

        Debug.Log("Get Item Value: " + itemDatabase.GetInAppItemValueByProductID(_categoryID, _productID));
		return itemDatabase.GetInAppItemValueByProductID(_categoryID,_productID);
	}

	public string GetInAppItemName(int _categoryID ,int _productID){

        Debug.Log("Get Item Name: " + itemDatabase.GetInAppItemNameByProductID(_categoryID, _productID));
		return itemDatabase.GetInAppItemNameByProductID(_categoryID,_productID);
	}

	public string GetInAppItemPrice(int _categoryID ,int _productID){
		return itemDatabase.GetInAppItemPriceByProductID(_categoryID,_productID);
	}

	#endregion

	#region Purchase Processing

	/// <summary>
	/// The callback is attached even when a purchase is already running. In that case no new
	/// purchase starts, and the callback fires when the running purchase succeeds.
	/// </summary>
	public void PurchaseItem(int _category, int _id, CallBack _callback=null){

        if (_callback != null)
        {
            OnPurchaseComplete -= _callback;
            OnPurchaseComplete += _callback;
        }

        if (inPurchaseProgressing == false)
        {
            inPurchaseProgressing = true;
            var data = itemDatabase.GetInAppItemData(_category, _id);

            if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.SAMSUNG_STORE)
            {
                Debug.Log("Start Samsung Purchasing..... " + data.InAppId);
                // Concatenating with string.Empty turns InAppId into the string that the Samsung
                // Purchase call takes.
                SamsungIAP.Instance().Purchase(string.Empty + data.InAppId);
            }
            else
            {
                Debug.Log("Start GoogleIAP Purchasing..... " + data.InAppId);
                GoogleIAB.purchaseProduct(data.InAppId);
            }
        }
	}

    /// <summary>
    /// Swaps the inventory handlers from the product-list pair to the restore pair, then queries
    /// one fixed product id. OnGoogleRestoreProductListReceived and OnGoogleRestoreFailed both
    /// unsubscribe the restore pair again.
    /// </summary>
    public void RestoreGoogleInAppItem (CallBack4 _callback = null)
    {
        if (_callback != null)
        {
            OnGoogleRestoreInAppCompleted -= _callback;
            OnGoogleRestoreInAppCompleted += _callback;
        }

        // The product-list failure handler removed here is added back by
        // ActivateFailedRestoreEvent when a restore fails.
        GoogleIABManager.queryInventorySucceededEvent -= OnGoogleProductListReceived;
        GoogleIABManager.queryInventoryFailedEvent -= OnGoogleProductListRequestFailed;

        GoogleIABManager.queryInventorySucceededEvent += OnGoogleRestoreProductListReceived;
        GoogleIABManager.queryInventoryFailedEvent += OnGoogleRestoreFailed;

        GoogleIAB.queryInventory(new string[]
        {
            "com.syvivex.jumpsmashlegend.character1"
        });
    }


    #region Samsung CallbackFunctions

    /// <summary>
    /// Samsung success path: clears the flag, shows the success alert, then fires and clears
    /// OnPurchaseComplete.
    /// </summary>
    void OnPurchaseCompleted(SamsungIAPReceipt receipt)
    {
        Debug.Log("OnPurchaseSuccessful INFO: Set the In Process to false");

        inPurchaseProgressing = false;
        ShowMessage("Success");

        if (OnPurchaseComplete != null)
        {
            Debug.Log("OnPurchaseSuccessful INFO: Calling CallBack Function....");
            OnPurchaseComplete();
            OnPurchaseComplete = null;
        }
    }
    void OnOwnedItemReported(string sku)
    {
        Debug.Log(GetType().ToString() + " - OnOwnedItemReported(" + sku + ") Fired.");
    }

    /// <summary>
    /// Samsung reports support as a flag; the string response is not read.
    /// </summary>
    void OnBillingSupported(bool supported, string response)
    {
        isSamsungBillingSupported = supported;
    }

    #endregion

    #region Google Callback Functions

    /// <summary>
    /// Google's parameterless overload; C# tells it apart from the Samsung (bool, string) overload
    /// by signature.
    /// </summary>
    void OnBillingSupported()
    {
        isGoogleBillingSupported = true;
    }

    void OnBillingNotSupported(string error)
    {
        isGoogleBillingSupported = false;
        ShowMessage("BillingNotSupported");
    }

    /// <summary>
    /// Consumable items are consumed before the success handlers run, so Google lets the same item
    /// be bought again.
    /// </summary>
    void OnGooglePurchaseSuccessful(GooglePurchase purchase)
    {
        Debug.Log("OnPurchaseSuccessful INFO: Set the In Process to false");

        inPurchaseProgressing = false;
        ShowMessage("Success");
        CheckAndSetConsumeProduct (purchase.productId);
        if (OnPurchaseComplete != null)
        {
            Debug.Log("OnPurchaseSuccessful INFO: Calling CallBack Function....");
            OnPurchaseComplete();
            OnPurchaseComplete = null;
        }
    }

    /// <summary>
    /// Routes on the error text. A message containing "Item Already Owned" goes to the owned path;
    /// any other goes to the generic failure path.
    /// </summary>
    void OnGooglePurchaseFailed(string error)
    {

        if(error.Contains("Item Already Owned")){
                OnPurchaseOwned();
        }else{
            OnPurchaseFailed (error);
        }
     
    }

    /// <summary>
    /// Keeps only the store SKUs whose ids were requested, then builds the StoreKitProduct list.
    /// The title and price come from the local database rather than the store, while the
    /// description and currency code come from the store.
    /// </summary>
    void OnGoogleProductListReceived(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {

        GoogleIABManager.queryInventorySucceededEvent -= OnGoogleProductListReceived;

        List<GoogleSkuInfo> filteredSkus = new List<GoogleSkuInfo>();

        // Output follows tempList order. For example, tempList ["x","y"] with store SKUs [y, z, x]
        // gives [x, y], and z is dropped. A duplicate id in tempList adds its SKU twice.
        for (int i = 0; i < tempList.Length; i++)
        {
           
            foreach (GoogleSkuInfo sku in skus)
            {
              
                if(tempList[i] == sku.productId)
                {
                    filteredSkus.Add(sku);
                }
            }
        }

        skus = filteredSkus;

        for (int i = 0; i < skus.Count; i++)
        {
            Debug.Log("Filtered SKUS INFO : " + skus[i].productId);
        }


        if (skus.Count > 0)
        {
            List<StoreKitProduct> productList = new List<StoreKitProduct>();

            foreach (GoogleSkuInfo i in skus)
            {
                InAppItemData data = itemDatabase.GetInAppItemDataByID(i.productId);
                Debug.Log("Item: " + i.productId + " Price: " + i.price + " Des: " + i.description + " Title: " + i.title +
                    " currencySymbol: " + i.priceAmountMicros + " currencyCode: " + i.priceCurrencyCode);
                var productInfo = new Dictionary<string, object>();
                productInfo["productIdentifier"] = i.productId;
                productInfo["localizedTitle"] = data.ItemTitle;
                productInfo["localizedDescription"] = i.description;
                productInfo["price"] = data.ItemPrice;
                // The currency symbol is always "$", whatever priceCurrencyCode the store reports.
                productInfo["currencySymbol"] = "$";
                productInfo["currencyCode"] = i.priceCurrencyCode;
                productInfo["formattedPrice"] = data.ItemPrice;

                productList.Add(StoreKitProduct.productFromDictionary(productInfo));
            }

            //Sort the individual list into ascending order
            var sortedList = productList.OrderBy(item => item.productIdentifier).ToList();
            // After sorting, the order delivered to handlers follows productIdentifier and no
            // longer follows the category list.
            productList = sortedList;
            sortedList = null;

            if (OnRequestInAppDataComplete != null)
            {
                Debug.Log("OnRequestInAppDataComplete info: CallBack function calling");
                OnRequestInAppDataComplete(productList);
                OnRequestInAppDataComplete = null;
            }
        }
        else
        {
            // No requested id came back from the store, so this takes the same failure path as an
            // empty Samsung list.
            ShowMessage("Error");

            if (OnRequestInAppDataFailed != null)
            {
                OnRequestInAppDataFailed();
                OnRequestInAppDataFailed = null;
            }

            OnRequestInAppDataComplete = null;
        }
    }

    /// <summary>
    /// Google inventory failure: fails the pending list request and also resets the purchase flag
    /// and success handlers. A list failure therefore cancels any purchase callback still waiting.
    /// </summary>
    void OnGoogleProductListRequestFailed(string error)
    {
        if (OnRequestInAppDataFailed != null)
        {
            OnRequestInAppDataFailed();
            OnRequestInAppDataFailed = null;
        }

        ShowMessage("Error");
        inPurchaseProgressing = false;
        OnRequestInAppDataComplete = null;
        OnPurchaseComplete = null;

        Debug.Log("Prodect request failed Error: " + error);
    }

    void OnGoogleConsumeSuccessful(GooglePurchase purchases)
    {
        Debug.Log("Consume Product Successful");
    }

    void OnGoogleConsumeFailed(string error)
    {
        Debug.Log("Consume Product Failed");
    }

    /// <summary>
    /// Only items that the database marks CONSUMABLE are consumed. Other items stay owned, so the
    /// inventory query in RestoreGoogleInAppItem can still report them.
    /// </summary>
    void CheckAndSetConsumeProduct(string productID)
    {
            //Check the product is consumable or not
            InAppItemData data = itemDatabase.GetInAppItemDataByID(productID);
            if (data != null)
            {
                if (data.ItemCategory == InAppItemData.InAppCategory.CONSUMABLE)
                {
                    Debug.Log("Consume Product for : " + productID);
                    GoogleIAB.consumeProduct(productID);
                }
            }
            else
            {
                Debug.Log("Consume Product not valid for : " + productID);
            }
    }

    /// <summary>
    /// Batch form of CheckAndSetConsumeProduct. Ids missing from the database are logged and
    /// skipped, and consumeProducts is called only if at least one consumable remains.
    /// </summary>
    void CheckAndSetConsumeProducts(List<GooglePurchase> consumeProductList)
    {
        List<string> productList = new List<string>();

        for (int i = 0; i < consumeProductList.Count; i++)
        {
            //Check the product is consumable or not
            InAppItemData data = itemDatabase.GetInAppItemDataByID(consumeProductList[i].productId);
            if (data != null)
            {
                if (data.ItemCategory == InAppItemData.InAppCategory.CONSUMABLE)
                {
                    productList.Add(consumeProductList[i].productId);
                }
            }
            else
            {
                Debug.Log("Consume Product not valid for : " + consumeProductList[i].productId);
            }
        }

        if (productList.Count > 0)
        {
            Debug.Log("Consuming More Than one product!");
            string[] consumeList = productList.ToArray();
            GoogleIAB.consumeProducts(consumeList);
        }
    }

    /// <summary>
    /// With purchases and a handler, shows the success alert and passes the list with true. With no
    /// purchases, goes to the failure path. With no handler, nothing is reported. Unlike the
    /// failure path, success leaves OnGoogleRestoreInAppCompleted set.
    /// </summary>
    void OnGoogleRestoreProductListReceived(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log("RestoreProduct Retrieved List: " + purchases.Count);

        if(purchases.Count > 0)
        {
            if (OnGoogleRestoreInAppCompleted != null)
            { 
                ShowMessage("RestoreSuccess");
                OnGoogleRestoreInAppCompleted(true, purchases);
            }
        }
        else if (OnGoogleRestoreInAppCompleted != null)
        {
            OnGoogleRestoreFailed(string.Empty);
        }

        // Unsubscribing the restore handlers here means a later RetrieveProductListData reply is
        // not taken for a restore.
        GoogleIABManager.queryInventorySucceededEvent -= OnGoogleRestoreProductListReceived;
        GoogleIABManager.queryInventoryFailedEvent -= OnGoogleRestoreFailed;
    }

    /// <summary>
    /// Same reset as OnGoogleProductListRequestFailed, followed by
    /// RemoveProductListRequestDelegate.
    /// </summary>
    void OnProductListRequestFailed(string error)
    {
        if (OnRequestInAppDataFailed != null)
        {
            OnRequestInAppDataFailed();
            OnRequestInAppDataFailed = null;
        }

        ShowMessage("Error");
        inPurchaseProgressing = false;
        OnPurchaseComplete = null;
        OnRequestInAppDataComplete = null;

        RemoveProductListRequestDelegate();
    }

    /// <summary>
    /// Joins the SKU and the error into one text, for example "gem" and "busy" become "gem:busy",
    /// and reuses the single-string failure path.
    /// </summary>
    void OnPurchaseFailed(string sku, string error)
    {
        OnPurchaseFailed(sku + ":" + error);
    }

    /// <summary>
    /// OnInAppPurchaseFailed fires but is not cleared, while the success and product-list events
    /// are cleared.
    /// </summary>
    void OnPurchaseFailed (string error)
    {
        ShowMessage("Failed", error);
        ActiveFailedPurchaseEvent();
        inPurchaseProgressing = false;
        OnPurchaseComplete = null;
        OnRequestInAppDataComplete = null;
    }

    /// <summary>
    /// Handled like a failure: listeners cannot tell a cancel from an error, and only the alert
    /// text differs.
    /// </summary>
    void OnPurchaseCancelled(string error)
    {
        ShowMessage("Cancelled");
        ActiveFailedPurchaseEvent();
        inPurchaseProgressing = false;
        OnPurchaseComplete = null;
        OnRequestInAppDataComplete = null;
    }

    /// <summary>
    /// Reached through OnGooglePurchaseFailed's text match. It tells the user to restore, and
    /// failure listeners still fire.
    /// </summary>
    void OnPurchaseOwned()
    {
        ShowMessage("ItemOwned");
        ActiveFailedPurchaseEvent();
        inPurchaseProgressing = false;
        OnPurchaseComplete = null;
        OnRequestInAppDataComplete = null;
    }

    /// <summary>
    /// ActivateFailedRestoreEvent must run before the event is cleared, or the handler would never
    /// receive the false result.
    /// </summary>
    void OnGoogleRestoreFailed(string error)
    {
        ShowMessage("RestoreFailed");
        ActivateFailedRestoreEvent();
        inPurchaseProgressing = false;
        OnGoogleRestoreInAppCompleted = null;
    }

    #endregion Callback functions

    /// <summary>
    /// Resets every purchase, list and restore event at once. The failure event is fired first
    /// through ActivateFailedRestoreEvent.
    /// </summary>
    void OnRestoreTransactionFailed(string error)
    {
        ShowMessage("RestoreFailed");
        ActivateFailedRestoreEvent();
        inPurchaseProgressing = false;
        OnPurchaseComplete = null;
        OnRequestInAppDataComplete = null;
        OnGoogleRestoreInAppCompleted = null;
    }

    void RemoveProductListRequestDelegate()
    {
    }

    /// <summary>
    /// This event is never cleared here, so failure handlers stay registered across purchases until
    /// RemoveAllCallBackEventHandler or OnDisable runs.
    /// </summary>
    void ActiveFailedPurchaseEvent()
    {
        if (OnInAppPurchaseFailed != null)
        {
            OnInAppPurchaseFailed();
        }
    }

    /// <summary>
    /// Only when a restore handler exists: reports false with a null list and adds back the
    /// product-list failure handler that RestoreGoogleInAppItem removed.
    /// </summary>
    void ActivateFailedRestoreEvent()
    {
        if(OnGoogleRestoreInAppCompleted != null)
        {
            OnGoogleRestoreInAppCompleted(false, null);
            GoogleIABManager.queryInventoryFailedEvent += OnGoogleProductListRequestFailed;
        }
    }

	#endregion


	#region PurchaseProcess Processing
    /// <summary>
    /// SetupManager.Instance must already exist when this component is enabled. Only the selected
    /// store's events are subscribed, and OnDisable must test the same platform so that it removes
    /// the same set.
    /// </summary>
    void OnEnable()
    {
       // Samsung IAP Listener
       if(SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.SAMSUNG_STORE)
        {
            SamsungIAPAgent.OnPurchaseCompleted += OnPurchaseCompleted;
            SamsungIAPAgent.OnPurchaseFailed += OnPurchaseFailed;
            SamsungIAPAgent.OnPurchaseCancelled += OnPurchaseCancelled;
            SamsungIAPAgent.OnOwnedItemReported += OnOwnedItemReported;
            SamsungIAPAgent.OnBillingSupported += OnBillingSupported;
        }
       else
        {         
                GoogleIABManager.billingSupportedEvent += OnBillingSupported;
                GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
                GoogleIABManager.consumePurchaseSucceededEvent += OnGoogleConsumeSuccessful;
                GoogleIABManager.consumePurchaseFailedEvent += OnGoogleConsumeFailed;
                GoogleIABManager.purchaseSucceededEvent += OnGooglePurchaseSuccessful;
                GoogleIABManager.purchaseFailedEvent += OnGooglePurchaseFailed;
                // Only the failure side of the inventory query is subscribed here. The success
                // side is added for each request by RetrieveProductListData or
                // RestoreGoogleInAppItem.
                GoogleIABManager.queryInventoryFailedEvent += OnGoogleProductListRequestFailed;
            
        }
    
    }

    /// <summary>
    /// Clears the purchase and product-list events, then detaches every store handler, including
    /// the per-request inventory and restore handlers. OnGoogleRestoreInAppCompleted is left set.
    /// </summary>
    void OnDisable()
	{
        if (OnPurchaseComplete != null)
        {
            OnPurchaseComplete = null;
        }

        if (OnRequestInAppDataComplete != null)
        {
            OnRequestInAppDataComplete = null;
        }

        if (OnRequestInAppDataFailed != null)
        {
            OnRequestInAppDataFailed = null;
        }

        if (OnInAppPurchaseFailed != null)
        {
            OnInAppPurchaseFailed = null;
        }

        if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.SAMSUNG_STORE)
        {
            SamsungIAPAgent.OnPurchaseCompleted -= OnPurchaseCompleted;
            SamsungIAPAgent.OnPurchaseFailed -= OnPurchaseFailed;
            SamsungIAPAgent.OnPurchaseCancelled -= OnPurchaseCancelled;
            SamsungIAPAgent.OnOwnedItemReported -= OnOwnedItemReported;
            SamsungIAPAgent.OnBillingSupported -= OnBillingSupported;
        }
        else
        {
                GoogleIABManager.billingSupportedEvent -= OnBillingSupported;
                GoogleIABManager.billingNotSupportedEvent -= OnBillingNotSupported;
                GoogleIABManager.consumePurchaseSucceededEvent -= OnGoogleConsumeSuccessful;
                GoogleIABManager.consumePurchaseFailedEvent -= OnGoogleConsumeFailed;
                GoogleIABManager.purchaseSucceededEvent -= OnGooglePurchaseSuccessful;
                GoogleIABManager.purchaseFailedEvent -= OnGooglePurchaseFailed;
                GoogleIABManager.queryInventorySucceededEvent -= OnGoogleProductListReceived;
                GoogleIABManager.queryInventoryFailedEvent -= OnGoogleProductListRequestFailed;

                GoogleIABManager.queryInventorySucceededEvent -= OnGoogleRestoreProductListReceived;
                GoogleIABManager.queryInventoryFailedEvent -= OnGoogleRestoreFailed;

        }
    }

	/// <summary>
	/// Clears all five events, including the restore event, but leaves the store subscriptions in
	/// place, so later store replies are still handled.
	/// </summary>
	public void RemoveAllCallBackEventHandler(){

		Debug.Log ("Remove all BuyJSCoinMenu Callback Delegate.... ");

		if (OnPurchaseComplete != null) {
			OnPurchaseComplete = null;
		}

		if (OnRequestInAppDataComplete != null) {
			OnRequestInAppDataComplete = null;
		}

		if (OnRequestInAppDataFailed != null) {
			OnRequestInAppDataFailed = null;
		}

		if (OnInAppPurchaseFailed != null) {
			OnInAppPurchaseFailed = null;
		}

        if (OnGoogleRestoreInAppCompleted != null)
        {
            OnGoogleRestoreInAppCompleted = null;
        }
	}


	/// <summary>
	/// Failure handlers stay registered after they fire, so they need registering only once until
	/// they are removed.
	/// </summary>
	public void AddPurchaseFailedHandler(CallBack _callback){

		if (_callback != null) {
			OnInAppPurchaseFailed -= _callback;
			OnInAppPurchaseFailed += _callback;
		} else {
			Debug.Log("Did not setup the call back function at the calling script");
		}
	}


	/// <summary>
	/// Same remove-then-add pattern as AddProductListRetrieveSuccessHandler. The hash code is
	/// logged so that the add can be matched with RemovePurchaseSuccessHandler.
	/// </summary>
	public void AddPurchaseSuccessHandler(CallBack _callback){
		
		if (_callback != null) {
			OnPurchaseComplete -= _callback;
			OnPurchaseComplete += _callback;

			Debug.Log ("InAppPurchaseManager Add Handler: " + _callback.GetHashCode ());
		} else {
			Debug.Log("Did not setup the call back function at the calling script");
		}
	}


	/// <summary>
	/// Detaches one success handler before the event fires, for example when the calling screen
	/// closes during a purchase.
	/// </summary>
	public void RemovePurchaseSuccessHandler(CallBack _callback){
		
		if (_callback != null) {
			OnPurchaseComplete -= _callback;

			Debug.Log ("Remove Purchase Success Handler : " + _callback.GetHashCode ());

		} else {
			Debug.Log("Did not setup the call back function at the calling script");
		}
	}
	#endregion

	#region MessageBox Display

    /// <summary>
    /// Maps a type key to a native Android alert through EtceteraAndroid. An unknown key shows
    /// nothing, and the message argument is only logged for "Failed" and "RestoreFailed".
    /// </summary>
    void ShowMessage(string type, string message = "")
    {
        switch (type)
        {
            case "Failed":
                EtceteraAndroid.showAlert("Notice", "Purchase failed. Please try again later.", "OK");
                Debug.Log("Purchase Failed info: error - " + message);
                break;

            case "ItemOwned":
                EtceteraAndroid.showAlert("Notice", "Item Already Owned. Please restore at the shop. Thanks you!", "OK");
                break;

            case "RestoreFailed":
                EtceteraAndroid.showAlert("Notice", "Restore failed.", "OK");
                Debug.Log("Restore Failed info: error - " + message);
                break;

            case "Error":
                EtceteraAndroid.showAlert("Notice", "Cannot access the authentication server. Please check your internet connection.", "OK");
                break;
            case "StoreError":
                EtceteraAndroid.showAlert("Notice", "Please update your Samsung In-App Purchase app to the latest version.", "OK");
                break;

            case "Cancelled":
                EtceteraAndroid.showAlert("Notice", "In app purchase cancelled.", "OK");
                break;

            case "Success":
                EtceteraAndroid.showAlert("Notice", "Purchase successfully. Thank you!", "OK");
                break;

            case "RestoreSuccess":
                EtceteraAndroid.showAlert("Notice", "Restore In app successfully. Thank you!", "OK");
                break;

            case "BillingNotSupported":
                EtceteraAndroid.showAlert("Notice", "Your device did not support billing.", "OK");
                break;
        }
    }

	#endregion
}
