/*
 * Runs a character purchase menu over an in-app purchase manager. Start clears the manager's
 * handlers, shows a preloader and requests the product list for CategoryID, and Update cancels the
 * request after a timeout. A successful list fills each button's price and title;
 * PurchaseCharacter then buys an item, and its completion unlocks the character named by the item
 * value, fires callbacks and closes the menu. Failure or timeout also closes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BuyCharacterMenu : MonoBehaviour
{
	#region Fields
	
	// Singleton instance
	public static BuyCharacterMenu Instance;
	
	public GameObject PreloaderObject;
	public GameObject MainMenuObject;
	public GameObject UIMenuObject;
	public bool isScrollable;
	
	public List<PurchaseButtonData> purchaseButtonList;
	
	//Catagory and ProductID
	public int CategoryID = 12;
	private int purchaseProductID;
	
	//Request Product Time out state
	private bool isStartTimer;
	public float DefaultTimer = 30f;
	private float TimerOutTimer = 30f;
	
	private InAppPurchaseManager myInAppPurchaseManager;
	private BuyJSCoinButtonScript myBuyJSCoinButtonScript;
	
	public Action onPurchasingCharacterComplete;
	
	#endregion
	
	#region Monobehaviours
	
	private void Awake ()
	{
		// Keeps one live instance: a second copy destroys itself and returns before taking the
		// static slot.
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		
		Instance = this;
	}
	
	private void Start()
	{
		InitInAppPurchase();
		DisplayCharacterMenu("Request");
		StartRequestProductList();
		
		// On the Samsung store without billing support, product 1 is bought at once instead of
		// waiting for the player.
		if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.SAMSUNG_STORE
			&& !myInAppPurchaseManager.isSamsungBillingSupported)
		{
			PurchaseCharacter("1");
		}

		myBuyJSCoinButtonScript.SetButtonEnable (false);
	}
	
	#endregion
	
	#region Methods
	
	public void SetOnPurchasingCharacterComplete (Action onCompleteCallback = null)
	{
		onPurchasingCharacterComplete = onCompleteCallback;
	}
	
	private void InitInAppPurchase ()
	{
		myInAppPurchaseManager = GameObject.Find("InAppPurchaseManager").GetComponent(typeof(InAppPurchaseManager)) as InAppPurchaseManager;
		myBuyJSCoinButtonScript = GameObject.Find("JcashDisplayWithBuy").GetComponentInChildren(typeof(BuyJSCoinButtonScript)) as BuyJSCoinButtonScript;
		// Clears handlers left by earlier users of the shared manager, so only those added in
		// StartRequestProductList fire for this menu.
		myInAppPurchaseManager.RemoveAllCallBackEventHandler();
	}
	
	public void StartRequestProductList ()
	{
		//Start Request Timer
		isStartTimer = true;
		
		Debug.Log("Start Requesting The Product..... ");
		// The timeout in Update counts from here. TimerOutTimer starts at its initializer value of
		// 30 unless StartRequestTimer has copied DefaultTimer into it.
		myInAppPurchaseManager.AddProductListRetrieveSuccessHandler(RetrieveProductListCompleted);
		myInAppPurchaseManager.AddProductListRetrieveFailedHandler(RetrieveProductListFailed);
		myInAppPurchaseManager.AddPurchaseFailedHandler(PurchaseFailed);
		myInAppPurchaseManager.RetrieveProductListData(CategoryID);
	}
	
	private void RetrieveProductListCompleted (List<StoreKitProduct> productList)
	{
		//Close Request Timer
		isStartTimer = false;
		
		DisplayCharacterMenu("Show");
		Debug.Log("Retrieve All Product List Completed...");
		
		if (productList != null)
		{
			Debug.Log("RetrieveProductListCompleted info : " + productList.Count);
			if (productList.Count > 0)
			{
				// Button i shows product i, so the product order must match the buttons and the
				// list must hold at least as many entries.
				for (int i = 0; i < purchaseButtonList.Count; i++)
				{
					exSpriteFont _myCostExfont = purchaseButtonList[i].costFont;
					exSpriteFont _myDescriptionExfont = purchaseButtonList[i].descriptionFont;
					
					_myCostExfont.text = productList[i].formattedPrice;
					_myDescriptionExfont.text =
						TranslateManager.Instance.TranslateSelectedTextOnly(productList[i].title, 1);
					_myDescriptionExfont.Commit();
				}
			}
		}
	}
	
	private void RetrieveProductListFailed ()
	{
		Debug.Log("RetrieveProductListCompleted failed");
		
		//Close Request Timer
		isStartTimer = false;
		
		CloseBuyCharacter();
	}
	
	//PurchaseCharacter to Player
	public void PurchaseCharacter (string productID)
	{
		// int.Parse throws on a non-numeric id. The parsed id is kept so PurchaseCharacterComplete
		// can look up the item bought.
		int newProductID = int.Parse(productID);
		
		Debug.Log("BuyCharacterMenu Info: Purchasing the Character for ID: " + newProductID);
		
		purchaseProductID = newProductID;
		myInAppPurchaseManager.PurchaseItem(CategoryID, purchaseProductID, PurchaseCharacterComplete);
		DisplayCharacterMenu("ShowPreloader");
	}
	
	private void PurchaseCharacterComplete ()
	{
		DisplayCharacterMenu("HidePreloader");

		string value = myInAppPurchaseManager.GetInAppItemValue(CategoryID, purchaseProductID);
		
		Debug.Log("BuyCharacterMenu Info: Purchase completed! Set the value : " + myInAppPurchaseManager.GetInAppItemValue(CategoryID, purchaseProductID));
		
		//Unlock the Player
		int idToUnlock = int.Parse(myInAppPurchaseManager.GetInAppItemValue(CategoryID, purchaseProductID));
		
		// The item's value string is the character id, e.g. a value of "3" unlocks character 3.
		DataManager.Instance.UnlockCharacter(idToUnlock);

		FlurryLogManager.Instance.LogInAppPurchase(myInAppPurchaseManager.GetInAppItemName(CategoryID, 
			purchaseProductID));
		
		// The achievement check runs only while the first-purchase delegate is set.
		if (DataManager.Instance.OnFirstTimePurchaseWithRealMoney != null)
		{
			DataManager.Instance.OnFirstTimePurchaseWithRealMoney();
			AchievementManager.Instance.CallAchievement();
		}
		
		if (onPurchasingCharacterComplete != null)
		{
			onPurchasingCharacterComplete();
		}
		
		CloseBuyCharacter();
	}

	public void PurchaseFailed ()
	{
		DisplayCharacterMenu("HidePreloader");
	}
	
	public void DisplayCharacterMenu (string _type)
	{
		switch (_type)
		{
		case "Request":		// Show Preloader, Hide everything else
			PreloaderObject.SetActive(true);
			UIMenuObject.SetActive(true);
			MainMenuObject.SetActive(false);
			break;
		case "Show": // Show Main Menu, Hide Preloader
			PreloaderObject.SetActive(false);
			UIMenuObject.SetActive(true);
			MainMenuObject.SetActive(true);
			break;
		case "Hide":		// Hide Both Menus, Hide Preloader
			PreloaderObject.SetActive(false);
			UIMenuObject.SetActive(false);
			MainMenuObject.SetActive(false);
			break;
		case "HidePreloader":
			PreloaderObject.SetActive(false);
			break;
		case "ShowPreloader":
			PreloaderObject.SetActive(true);
			break;
		}
		
		// Any type not listed leaves the objects as they were. The preloader text is translated
		// whenever it is visible after the switch.
		if (PreloaderObject.activeInHierarchy)
		{
			TranslateManager.Instance.TranslateGeneralTextInObject(PreloaderObject);
			
		}

	}
	
	/// <summary>
	/// Re-enables the buy-coin button that Start disabled, then destroys the menu.
	/// </summary>
	public void CloseBuyCharacter ()
	{
		myBuyJSCoinButtonScript.SetButtonEnable(true);
		Destroy(gameObject);
	}
	
	#endregion
	
	#region Methods

	private void Update()
	{
		//Start Request Time Out and Cancel the Request
		if (isStartTimer)
		{
			TimerOutTimer -= Time.deltaTime;
			
			//check the timer out timer
			if (TimerOutTimer < 0)
			{
				isStartTimer = false;
				DisplayTimeOutMessage();
				DisplayCharacterMenu("HidePreloader");
				CloseBuyCharacter();
			}
		}
	}
	
	private void StartRequestTimer()
	{
		TimerOutTimer = DefaultTimer;
		isStartTimer = true;
	}
	
	private void DisplayTimeOutMessage()
	{
		Debug.Log("Show Request timer out error");
		EtceteraAndroid.showAlert("Notice", "Request time out. Please try again later.", "OK");
	}
    
	#endregion
	
	#region Structs
	
	/// <summary>
	/// Pairs the price and title labels of one purchase button, filled from the product at the same
	/// index.
	/// </summary>
	[System.Serializable]
	public class PurchaseButtonData
	{
		public exSpriteFont costFont;
		public exSpriteFont descriptionFont;
	}
	
	#endregion
	
}
