/*
 * Runs the store screen where the player buys items in categories and sees the amounts in storage.
 * Initialize fills the item and storage scrollers, builds one button per visible category and
 * selects the first, which loads that category's items, description and purchase-button states.
 * Tapping a purchase button calls SelectToPurchase, which stores the cost and list index and opens
 * the confirm box. BuyItem then uses those two stored values to pay, log, add the amount to the
 * saved storage list and refresh the buttons. The category bar scrolls through a window of at most
 * maxDisplayCategory buttons that starts at displayIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class JsPlusMenu : MonoBehaviour {

	public ScrollerScript scrollerScriptDisplay;
	public ScrollerScript scrollerScriptStorage;
	public GameObject categoryObject;
	public int maxDisplayCategory = 4;
	private List<GameObject> storageTypeList = new List<GameObject>();
	private List<GameObject> categoryTypeList = new List<GameObject>();
	/// <summary>
	/// Scroller rows for the current category, read by index alongside itemList in UpdateButtons.
	/// </summary>
	private List<GameObject> refListObjects;

	private List<ItemDatabase.JsPlusItemData> itemList = new List<ItemDatabase.JsPlusItemData>();
	private List<ItemDatabase.JsPlusCategoryData> storageList = new List<ItemDatabase.JsPlusCategoryData>();

	private exAtlas spriteAtlas;
	private int playerJcash;

	private int categorySelectedIndex;
	private int displayCount;
	private int displayIndex;
	/// <summary>
	/// Index into itemList of the item chosen for purchase, set by SelectToPurchase and read by
	/// BuyItem.
	/// </summary>
	private int itemIndexInItemDatabase= 1;
	private GameObject categoryContainer;

	private int itemCost;

	public ButtonEvent confirmButtonEvent;
	public exSpriteFont displayTextRef;
	
	public exSpriteFont displayTextDescription;

	public GameObject JsPlusDescription;

	public GameObject messageMenu;
	public exSpriteFont messageFont01;
	public exSpriteFont messageFont02;

	public exSprite leftArrow;
	public exSprite rightArrow;

	// Use this for initialization
	public void Initialize(bool hasConfirmButton) {
		
		// The confirm box starts hidden, so no purchase can be confirmed before an item is chosen.
		ShowFrame(false);
		
		itemList = DataManager.Instance.CurrentSelectedJSPlusCategory.GetVisibleItemList();
		
		scrollerScriptDisplay.ObjectList (itemList);
		scrollerScriptDisplay.SetMaskingList ();
		
		storageList = ItemDatabase.Instance.jsPlusCategoryList;
		scrollerScriptStorage.ObjectList (storageList, 0);
		scrollerScriptStorage.SetMaskingList ();
		
		storageTypeList = scrollerScriptStorage.GetObjectList ();

		confirmButtonEvent.gameObject.SetActive (hasConfirmButton);
		
		SetJSPlusCategory();
		
		// The save list, storageList and the storage scroller objects are read by the same index,
		// so they must share one order and the other two must be at least as long as the save
		// list.
		for (int i = 0; i<DataManager.Instance.UniversalItemList.Count; i++){
			CheckItemAmount(DataManager.Instance.UniversalItemList[i],storageList[i].categoryTextureNameSelect,storageTypeList[i]);
		}
		
		TranslateManager.Instance.TranslateTextInObject(gameObject);

	}
	
	/// <summary>
	/// Rebuilds the item scroller for the current category; the selected index always ends at 0, so
	/// each category opens on its first item.
	/// </summary>
	void InitItemList()
	{
		
		Debug.Log (itemIndexInItemDatabase);
		
		itemIndexInItemDatabase = -1;
		
		if(itemIndexInItemDatabase == -1)
		{
			itemIndexInItemDatabase = 0;
		}
		
		if(itemList.Count == 0)
		{
			displayTextRef.gameObject.SetActive(true);
			displayTextRef.text = "No Item Available.";
			scrollerScriptDisplay.selectedBox.SetActive(false);
		}
		else
		{
			displayTextRef.gameObject.SetActive(false);
			displayTextRef.text = string.Empty;
			scrollerScriptDisplay.selectedBox.SetActive(true);
		}
		
		scrollerScriptDisplay.SetListScrollerIndex(itemIndexInItemDatabase);
		
		scrollerScriptDisplay.ObjectList (itemList);
		
		refListObjects = scrollerScriptDisplay.GetObjectList();

		AddDescription();
		
		for (int i = 0; i < itemList.Count; i++)
		{
			// Writes each item's pack size into its row, for example " X 5" for an item whose
			// GetItemAmount is 5.
			scrollerScriptDisplay.SetTextIntoList(" X " + itemList[i].GetItemAmount(), i, false, 0);
		}
		
		UpdateButtons();
		
	}
	
	void AddDescription()
	{
		
		string itemDescription = string.Empty;
		
		// Only the first item of the current category picks the description; any other or missing
		// ID leaves it empty.
		switch(itemList.Count > 0 ? itemList[0].GetItemID() : string.Empty)
		{
		case "uni_1" : 
			itemDescription = "Replenish stamina.";
			break;
		case "uni_2" :
			itemDescription = "Allow you to proceed the game when injured.";
			break;
		case "uni_3" :
			itemDescription = "Ability to perform 10 Supershot at will.";
			break;
		case "uni_4" :
			itemDescription = "Each scored point is multiplied by 3.";
			break;
		}
		
		displayTextDescription.text = TranslateManager.Instance.TranslateSelectedTextOnly(itemDescription,1);
		
		displayTextDescription.text = DataManager.Instance.SetStringIntoSeveralLine(displayTextDescription.text,30);;

		// The description is moved into the scroller container so it scrolls with the list, and
		// the clip list is updated after the move so the mask also covers it.
		JsPlusDescription.transform.parent = scrollerScriptDisplay.GetScrollerListContainer().transform;
		JsPlusDescription.transform.localPosition = new Vector3(0,128,10);

		scrollerScriptDisplay.masking.UpdateClipList();	
	}
	
	/// <summary>
	/// Adds amount to each save entry whose ID matches, refreshes the storage icon at the same
	/// index and saves once after the loop.
	/// </summary>
	void SetDataToStorage(string id, int amount)
	{
		for (int i = 0; i<DataManager.Instance.UniversalItemList.Count; i++)
		{	
			if (DataManager.Instance.UniversalItemList[i].itemID == id)
			{
				DataManager.Instance.UniversalItemList[i].amount += amount;
				CheckItemAmount (DataManager.Instance.UniversalItemList[i],storageList[i].categoryTextureNameSelect,storageTypeList[i]);
			}
		}
		
		DataManager.Instance.SaveStorageList();
	}
	
	void CheckItemAmount(ItemDatabase.UniversalItemSaveData obj,string selectTextureName, GameObject itemObject)
	{
		
		// The storage icon's sprite name is the category's selected texture name without
		// "_category", e.g. "abc_category_on" becomes "abc_on".
		string itemIconTextureName = selectTextureName.Replace("_category",string.Empty);
		
		exSpriteFont content = itemObject.transform.FindChild ("ScrollBarFont").GetComponent<exSpriteFont> ();
		
		// At zero only the count text is hidden; the sprite is left as it was.
		if (obj.amount == 0)
		{
			
			content.gameObject.SetActive(false);
			
		}
		else
		{
			
			itemObject.GetComponent<exSprite>().SetSprite(spriteAtlas, spriteAtlas.GetIndexByName(itemIconTextureName), true);
			content.text = obj.amount.ToString();
			content.gameObject.SetActive(true);

		}
	}

	/// <summary>
	/// Takes a string because button events pass their parameter as a string. The number is a
	/// position in the visible category list, which matches the order CreateJsPlusCategory numbered
	/// its buttons in.
	/// </summary>
	void SelectCategory(string selectIndex)
	{
		Resources.UnloadUnusedAssets();

		categorySelectedIndex = int.Parse(selectIndex);
		Debug.Log(ItemDatabase.Instance.GetVisibleJsPlusCategoryList()[categorySelectedIndex].categoryName);
		DataManager.Instance.CurrentSelectedJSPlusCategory = ItemDatabase.Instance.GetVisibleJsPlusCategoryList()[categorySelectedIndex];
		itemList =  DataManager.Instance.CurrentSelectedJSPlusCategory.GetVisibleItemList();
		RefreshCategoryList();
		InitItemList();
	}
	
	public void SetJSPlusCategory()
	{
		CreateJsPlusCategory();
		SelectCategory(0.ToString());
	}
	
	/// <summary>
	/// Builds the category buttons once; the Count guard makes later calls only hide the template
	/// again.
	/// </summary>
	void CreateJsPlusCategory()
	{
	
		if (categoryTypeList.Count == 0)
		{
			
			spriteAtlas = categoryObject.GetComponent<exSprite>().atlas;
			
			string categoryFolderPath = "UI/StoreJSPlus/";

			List<ItemDatabase.JsPlusCategoryData> categoryList = ItemDatabase.Instance.jsPlusCategoryList;

			categoryContainer = new GameObject();
			categoryContainer.name = "CategoryListContainer";
			categoryContainer.transform.parent = categoryObject.transform.parent;
			categoryContainer.transform.localPosition = Vector3.zero;
			categoryContainer.transform.localScale = Vector3.one;

			// The arrows appear only when more than four categories are visible.
			if (ItemDatabase.Instance.GetVisibleJsPlusCategoryList().Count > 4)
			{
				leftArrow.gameObject.SetActive(true);
				rightArrow.gameObject.SetActive(true);
			}
			else
			{
				leftArrow.gameObject.SetActive(false);
				rightArrow.gameObject.SetActive(false);
			}

			for (int i = 0; i < categoryList.Count; i++)
			{

				if(categoryList[i].isVisible)
				{

				GameObject tmp = (GameObject)Instantiate(categoryObject);
				
					tmp.transform.parent = categoryContainer.transform;
					// Buttons are laid out 116 units apart by visible position, so the third
					// visible category sits at x = 232.
					tmp.transform.localPosition = new Vector3(116*categoryTypeList.Count,175.5f,-90);
					tmp.transform.localScale = Vector3.one;
					
					ButtonEvent btnEvent = tmp.GetComponent<ButtonEvent>();
					
					btnEvent.ButtonDown = (Texture)Resources.Load(categoryFolderPath + categoryList[i].categoryTextureNameDeselect);
					btnEvent.ButtonUp = (Texture)Resources.Load(categoryFolderPath + categoryList[i].categoryTextureNameDeselect);
					btnEvent.ButtonSelected = (Texture)Resources.Load(categoryFolderPath + categoryList[i].categoryTextureNameSelect);
					
					btnEvent.methodTarget = gameObject;
					btnEvent.methodName = "SelectCategory";
					// The parameter is the visible position, not the index in the full category
					// list, so hidden categories leave no gaps.
					btnEvent.methodParameter = categoryTypeList.Count.ToString();
					
					btnEvent.Reset();
					
					exSprite spriteBtn = tmp.GetComponent<exSprite>();
					spriteBtn.SetSprite(spriteAtlas, spriteAtlas.GetIndexByName(categoryList[i].categoryTextureNameSelect), true);
					
					categoryTypeList.Add(tmp);

				}
			}
			
		}
		
		categoryObject.SetActive(false);
		
	}
	
	/// <summary>
	/// Shows a window of up to maxDisplayCategory buttons starting at displayIndex. With 6 buttons,
	/// displayIndex 1 and a maximum of 4, buttons 1 to 4 are shown. The selected button is marked
	/// even when it lies outside the window.
	/// </summary>
	void RefreshCategoryList()
	{
		
		displayCount = 0;
		
		for(int j = 0; j < categoryTypeList.Count; j++)
		{
			categoryTypeList[j].GetComponent<ButtonEvent>().DeselectButton();
			categoryTypeList[j].SetActive(false);
			
			if(displayIndex <= j && maxDisplayCategory > displayCount)
			{
				categoryTypeList[j].SetActive(true);
				displayCount++;
			}
		}
		
		categoryTypeList[categorySelectedIndex].GetComponent<ButtonEvent>().SelectButton();
		
	}
	
	public void nextCategory()
	{
		
		displayIndex++;
		
		// Clamps so the last window still holds maxDisplayCategory buttons: with 6 buttons and 4
		// shown, displayIndex stops at 2. With fewer buttons than that the value goes negative,
		// which still shows all of them from the first.
		if(displayIndex >= (categoryTypeList.Count - maxDisplayCategory) )
		{
			displayIndex = (categoryTypeList.Count - maxDisplayCategory);
		}
		
		RefreshCategoryList();
		
	}
	
	public void prevCategory()
	{
		
		displayIndex--;
		
		if(displayIndex <= 0)
		{
			displayIndex = 0;
		}
		RefreshCategoryList();
	}
	
	/// <summary>
	/// Purchase buttons are disabled when the player's cash is below the item's price, otherwise
	/// set back to normal.
	/// </summary>
	void UpdateButtons()
	{
		
		for (int i = 0; i < refListObjects.Count; i++)
		{
			
			Transform purchaseButton = refListObjects[i].transform.FindChild ("PurchaseBtn");
			
			if(DataManager.Instance.GetPlayerCash() >= itemList[i].itemPrice)
			{
				purchaseButton.GetComponent<ButtonEvent>().DeselectButton();
			}
			else
			{
				purchaseButton.GetComponent<ButtonEvent>().DisableButton();
			}
			
		}
	}
	
	public void BuyItem()
	{
		
		ShowFrame(false);
		
		int cash = DataManager.Instance.GetPlayerCash();

		// The cost checked here is the one stored by the last SelectToPurchase call.
		if(cash >= itemCost)
		{

			((PurchasingScript)transform.parent.GetComponent(typeof(PurchasingScript))).Purchase(itemCost, null, true);
			
			ItemDatabase.JsPlusItemData itemInfo = itemList[itemIndexInItemDatabase];
			FlurryLogManager.Instance.LogPurchaseJSPlusItem (DataManager.Instance.CurrentSelectedJSPlusCategory.categoryName,itemInfo.GetItemID(), itemInfo.GetItemAmount(), false);
			
			SetDataToStorage (itemList[itemIndexInItemDatabase].itemId, itemList[itemIndexInItemDatabase].itemAmount);
			
			UpdateButtons ();
		}
	}

	
	///////////////////////
	// Message Box Start //
	///////////////////////
	
	public void SelectToPurchase(string param)
	{
		
		// The parameter has the form "cost-index", e.g. "150-2" gives cost 150 and item index 2.
		string[] param2 = param.Split('-');
		
		itemCost = int.Parse(param2[0]);
		itemIndexInItemDatabase = int.Parse(param2[1]);
		
		scrollerScriptDisplay.SetListContainerPos(itemIndexInItemDatabase,true);
		
		ShowMessageBox("UNLOCK THIS ITEM WITH J$000?", itemCost);
	}
	
	public void ShowMessageBox(string message, int price)
	{
		
		ShowFrame(true);

		message = TranslateManager.Instance.TranslateSelectedTextOnly(message,1);
		
		// The placeholder is replaced after translation, so "J$000" with a price of 150 shows as
		// "J$150".
		message = message.Replace("000",price.ToString());
		
		TranslateManager.Instance.ChangeBitMapFont(messageFont01);
		
		messageFont01.text = DataManager.Instance.SetStringIntoSeveralLine(message,20);;
		
		messageFont01.Commit();
	
	}
	
	public void ShowFrame(bool isShown)
	{
		messageMenu.SetActive(isShown);

		if(isShown)
		{
			TranslateManager.Instance.TranslateTextInObject (messageMenu);
		}
	}
	
	public void SelectCancel()
	{
		
		ShowFrame(false);
		
	}
	
	/////////////////////
	// Message Box End //
	/////////////////////

}
