/*
 * Runs a store screen that sells in-game cash. On Start it finds the purchase manager and the cash
 * display, registers callbacks and requests the product list for CategoryID, showing a preloader
 * until the list arrives. A reply fills each buy button's price and description; a failure or a
 * countdown in Update that runs out destroys the menu. A purchase keeps its product ID in a field
 * that the completion callback reads back to credit the item's value to the player's cash.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyJSCoinMenu : MonoBehaviour {
	
	/// <summary>
	/// Set by the first instance's Awake; any later instance destroys its own object.
	/// </summary>
	public static BuyJSCoinMenu Instance;
	
	//menu object
	public GameObject PreloaderObject;
	public GameObject MainMenuObject;
	public GameObject UIMenuObject;
	public bool isScrollable = false;
	
	/// <summary>
	/// Set by PurchaseJSCoin and read by PurchaseJSCoinComplete, so it always holds the most
	/// recently requested product.
	/// </summary>
	private int purchaseProductID;
	public int CategoryID = 1;
	
	//Buy button list
	public List<GameObject> purchaseButtonList;
	public JcashScript jCashScript;
	
	//Transcation timer out
	public float DefaultTimer = 20.0f;
	/// <summary>
	/// Counts down in Update only while isStartTimer is true. With 20 seconds at 60 frames per
	/// second, it reaches zero after about 1200 frames.
	/// </summary>
	private float TimerOutTimer = 20.0f;
	private bool isStartTimer = false;
		
	//InApp purchase object
	private InAppPurchaseManager myInAppPurchaseManager;
	private BuyJSCoinButtonScript myBuyJSCoinButtonScript;
	
	private void Awake ()
	{
		if (Instance) {
			Destroy (gameObject);
			return;
		}
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		Debug.Log ("Purchase Button List: " + purchaseButtonList.Count);
		jCashScript = GameObject.Find ("JcashDisplayWithBuy").GetComponent (typeof (JcashScript)) as JcashScript;		
		
		InitInAppPurchase ();
		
		// "Request" shows the preloader and the outer UI but keeps the main menu hidden until the
		// product list arrives.
		DisplayJSCoinMenu ("Request");
		StartRequestProductList ();
		
		// If the platform is the Samsung store and its billing is unsupported, product "1" is
		// bought at once, without waiting for the list.
		if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.SAMSUNG_STORE && !myInAppPurchaseManager.isSamsungBillingSupported) {
			PurchaseJSCoin ("1");			
		}
	}
	
	#region Init and Start in app purchase
	
	private void InitInAppPurchase ()
	{
		myInAppPurchaseManager = GameObject.Find ("InAppPurchaseManager").GetComponent (typeof (InAppPurchaseManager)) as InAppPurchaseManager;		
		myBuyJSCoinButtonScript = GameObject.Find ("JcashDisplayWithBuy").GetComponentInChildren (typeof (BuyJSCoinButtonScript)) as BuyJSCoinButtonScript;		
		// Clears any handlers registered earlier, before StartRequestProductList adds this menu's
		// own.
		myInAppPurchaseManager.RemoveAllCallBackEventHandler ();
	}
	
	public void StartRequestProductList ()
	{
		isStartTimer = true;
		
		Debug.Log ("Start Requesting The Product..... ");
		// The handlers are added before the request is sent.
		myInAppPurchaseManager.AddProductListRetrieveSuccessHandler (new InAppPurchaseManager.CallBack2 (RetrieveProductListCompleted));
		myInAppPurchaseManager.AddProductListRetrieveFailedHandler (new InAppPurchaseManager.CallBack (RetrieveProductListFailed));
		myInAppPurchaseManager.AddPurchaseFailedHandler (new InAppPurchaseManager.CallBack (PurchaseFailed));
		myInAppPurchaseManager.RetrieveProductListData (CategoryID);
	}
	
	#endregion
	
	#region Call back from In app purchase
	
	private void RetrieveProductListCompleted (List<StoreKitProduct> productList)
	{		
		isStartTimer = false;
		
		DisplayJSCoinMenu ("Show");
		
		Debug.Log ("Retrieve All Product List Completed...");
		
		if (productList != null) {
			Debug.Log ("RetrieveProductListCompleted info : " + productList.Count);
			if (productList.Count > 0) {
				// Button i shows product i, so the product list needs at least as many entries as
				// there are buttons.
				for (int i = 0; i < purchaseButtonList.Count; i++) {					
					exSpriteFont SF_cost = purchaseButtonList [i].transform.FindChild ("Cost").GetComponent (typeof (exSpriteFont)) as exSpriteFont;
					exSpriteFont SF_desc = purchaseButtonList [i].transform.FindChild ("Description").GetComponent (typeof (exSpriteFont)) as exSpriteFont;
					
					SF_cost.text = productList [i].formattedPrice;
					SF_desc.text = TranslateManager.Instance.TranslateSelectedTextOnly (productList [i].title, 1);
					
					// Commit applies the new text to each sprite font.
					SF_cost.Commit ();
					SF_desc.Commit ();
				}
			}
		}
	}

	private void RetrieveProductListFailed ()
	{
		Debug.Log ("RetrieveProductListCompleted failed");		
		isStartTimer = false;
		CloseBuyJSCoin ();
	}

	#endregion


	#region Buy JS Coin
	
	//this is the function call when the "Buy" button is clicked
	public void PurchaseJSCoin (string productID)
	{	
		// int.Parse throws a FormatException if the button passes a non-numeric ID.
		int productIDInt = int.Parse (productID);
		
		Debug.Log ("BuyJSCoinMenu Info: Purchasing the JSCoing for ID: " + productIDInt);
		
		purchaseProductID = productIDInt;
		myInAppPurchaseManager.PurchaseItem (CategoryID, purchaseProductID, new InAppPurchaseManager.CallBack (PurchaseJSCoinComplete));
		DisplayJSCoinMenu ("ShowPreloader");
	}
	
	//call when the transaction is completed
	private void PurchaseJSCoinComplete ()
	{
		DisplayJSCoinMenu ("HidePreloader");
		
		//Get transection data
		string transValue = myInAppPurchaseManager.GetInAppItemValue (CategoryID, purchaseProductID);
		
		Debug.Log ("BuyJSCoinMenu Info: Purchase completed! Set the value : " + myInAppPurchaseManager.GetInAppItemValue (CategoryID, purchaseProductID));
		
		//local save player's cash
		int currentPlayerCash = DataManager.Instance.GetPlayerCash ();
		int transCashValue = int.Parse (transValue);		
		DataManager.Instance.AddPlayerCash (transCashValue);
		Debug.Log ("Adding the cash to player is : " + DataManager.Instance.GetPlayerCash ());
		
		// The display is given this object and a method name, and that method is called back when
		// the display finishes.
		jCashScript.SetAmount (currentPlayerCash, DataManager.Instance.GetPlayerCash (), this.gameObject, "SetupPlayerCashCompleted");
		
		//Flurry - log purchase value
		FlurryLogManager.Instance.LogInAppPurchase (myInAppPurchaseManager.GetInAppItemPrice (CategoryID, purchaseProductID));
		myBuyJSCoinButtonScript.UpdateBuyButtonStatus ();
		
		// The achievement call happens only when the first-purchase delegate is set.
		if (DataManager.Instance.OnFirstTimePurchaseWithRealMoney != null) {
			DataManager.Instance.OnFirstTimePurchaseWithRealMoney ();
			AchievementManager.Instance.CallAchievement ();
		}
	}
	
	
	private void SetupPlayerCashCompleted ()
	{
		//Done, Transition complete
		Debug.Log ("Transaction Completed");		
	}

	#endregion
	#region Transition failed all action

	//action when purchase item is failed
	public void PurchaseFailed ()
	{		
		DisplayJSCoinMenu ("HidePreloader");
	}

	#endregion

	
	#region Show/Hide the Buy JSCoin Menu

	/// <summary>
	/// Displaies the JS coin menu.
	/// </summary>
	public void DisplayJSCoinMenu (string _type)
	{
		// An unknown _type changes no object.
		switch (_type) {
		case "Request":
			PreloaderObject.SetActive (true);
			UIMenuObject.SetActive (true);
			MainMenuObject.SetActive (false);
			break;
		case "Show":
			PreloaderObject.SetActive (false);
			UIMenuObject.SetActive (true);
			MainMenuObject.SetActive (true);
			break;
		case "Hide":
			PreloaderObject.SetActive (false);
			UIMenuObject.SetActive (false);
			MainMenuObject.SetActive (false);
			break;
		case "HidePreloader":
			PreloaderObject.SetActive (false);
			
			break;
		case "ShowPreloader":
			PreloaderObject.SetActive (true);			
			break;
		}
		
		// The preloader's text is translated whenever it ends up active, including after a
		// "Request" or "ShowPreloader".
		if (PreloaderObject.activeInHierarchy) {
			TranslateManager.Instance.TranslateGeneralTextInObject (PreloaderObject);
		}
		
		
	}
	
		public void CloseBuyJSCoin ()
		{
			// Destroying the object removes the whole menu, and with it the Update countdown.
			Destroy (gameObject);
		}

	#endregion

	#region Timer check

	void Update ()
	{
		if (isStartTimer) {
			TimerOutTimer -= Time.deltaTime;
			
			// When time runs out, the timer stops, an alert is shown, the preloader is hidden and
			// the menu is destroyed.
			if (TimerOutTimer < 0.0f) {
				isStartTimer = false;
				DisplayTimeOutMessage ();
				DisplayJSCoinMenu ("HidePreloader");
				CloseBuyJSCoin ();				
			}
		}
	}
	
	private void StartRequestTimer ()
	{
		// Restarts the countdown from DefaultTimer rather than from whatever is left.
		TimerOutTimer = DefaultTimer;
		isStartTimer = true;
	}	
	
	private void DisplayTimeOutMessage ()
	{
		Debug.Log ("Show Request timer out error");
		// Shows a native alert through EtceteraAndroid, with a single OK button.
		EtceteraAndroid.showAlert ("Notice", "Request time out. Please try again later.", "OK");
	}
	#endregion
	
}
