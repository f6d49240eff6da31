/*
 * Runs a picker for stadiums and their courts in a scroller with two category tabs: 0 lists
 * stadiums, any other value lists courts of the selected stadium. Initialize loads the lists from
 * DataManager and opens category 0. SelectCategory rebuilds the rows, then UpdateButtons chooses
 * equip or price buttons and UpdateScrollerBars refreshes the selection and the preview images.
 * Each row's purchase button carries a "row-id" string: SelectToPurchaseStadium and
 * SelectToPurchaseCourt store it, and BuyItem parses it to charge and unlock. The refresh methods
 * index refListObjects, which stays empty until SelectCategory has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Galretix.Framework.Network;

public class StadiumMenu : MonoBehaviour
{
	#region Variables
	public ScrollerScript scrollerScript;
	
	public List<ButtonEvent> catergoryList;
	
	public Renderer displayImageRenderer;
	
	public Renderer displayCourtRenderer;

	List<DataManager.StadiumInfo> stadiumList = new List<DataManager.StadiumInfo>();
	List<DataManager.CourtInfo> courtList = new List<DataManager.CourtInfo>();
	/// <summary>
	/// In category 0, row j maps to the stadium ID at visibleStadiumIDList[j], the j-th visible
	/// stadium in list order.
	/// </summary>
	List<int> visibleStadiumIDList = new List<int>();
	/// <summary>
	/// Scroller rows of the current category, re-read by SelectCategory and indexed by row in every
	/// lookup.
	/// </summary>
	List<GameObject> refListObjects = new List<GameObject>();
	
	CharacterPartController.CharacterPartData originalCharacterPartData;
	CharacterPartController.CharacterPartData displayCharacterPartData;
	
	public exSpriteFont displayName;
	
	CharacterPartController displayCharacterPartController;
	
	int playerJcash = 0;
	
	/// <summary>
	/// selectedStadiumID is the DataManager ID and selectedStadiumIndex the row. Both are taken
	/// from a row button's parameter in UpdateScrollerBars.
	/// </summary>
	int selectedStadiumID;
	
	int selectedStadiumIndex = 0;
	
	int itemIndexInItemDatabase = 1;
	
	int category = 0;
	/// <summary>
	/// Row whose equip button was last highlighted; it is deselected on the next stadium refresh.
	/// </summary>
	int previousSelection = 0;
	
	int stadiumCost = 0;
	
	/// <summary>
	/// Set when rows are rebuilt, so that the next UpdateScrollerBars does not deselect
	/// previousSelection, which indexes the old list.
	/// </summary>
	bool changeCategory = false;
	
	public ButtonEvent confirmButtonEvent;	
	
	public GameObject DisplayLock;
	public bool LockCourt = false;
	public bool ShowScore = false;
	
	#region Message Box Variables
	public PurchasingScript purchasingScriptRef;
	
	public GameObject messageMenu;
	public exSpriteFont messageFont01;
	public exSpriteFont messageFont02;

	/// <summary>
	/// The "row-id" parameter of the item awaiting confirmation, held between the purchase prompt
	/// and BuyItem.
	/// </summary>
	string tempHoldData = string.Empty;
	#endregion
	#endregion
	
	#region Virtual Function
	#endregion
	
	#region Custom Function
	public void Initialize(bool hasConfirmButton)
	{
		ShowFrame(false);
		
		stadiumList = DataManager.Instance.listOfStadiums;
		courtList = DataManager.Instance.listOfStadiumCourt;
		// Collects visible stadium IDs in list order, building the row-to-ID map used once hidden
		// stadiums are skipped.
		foreach(DataManager.StadiumInfo info in stadiumList)
			if (info.isVisible == true)
				visibleStadiumIDList.Add(info.ID);
		
		SelectCategory("0");
		// After this, the scroller calls UpdateScrollerBars with its row index each time it
		// reports an update.
		scrollerScript.OnUpdateCallbackFunctions += UpdateScrollerBars;
		scrollerScript.SetMaskingList();
		
		TranslateManager.Instance.TranslateTextInObject(this.gameObject);
		
		confirmButtonEvent.gameObject.SetActive(hasConfirmButton);
	}
	
	public void SelectCategory(string selectIndex)
	{
		// int.Parse throws on a non-numeric string. "0" selects stadiums and any other number
		// selects courts.
		category = int.Parse(selectIndex);
		
		int selectID = 0;
		
		if(category == 0)
		{
			// j counts only visible stadiums, so rows stay contiguous: with stadiums A, B (hidden)
			// and C, rows 0 and 1 show A and C.
			int j = 0;
			
			selectID = selectedStadiumIndex;
			
			scrollerScript.SetListScrollerIndex(selectID);
			scrollerScript.ObjectList(stadiumList);
			
			for(int i = 0; i < stadiumList.Count; i++)
			{
				if (stadiumList[i].isVisible == true)
				{
				scrollerScript.SetViewImage(scrollerScript.GetObjectList()[j], true, "ScrollBarFont");
				scrollerScript.SetViewImage(scrollerScript.GetObjectList()[j], false, "ScrollBarImage");
				scrollerScript.SetTextIntoList(TranslateManager.Instance.TranslateSelectedTextOnly(stadiumList[i].stadiumName, (int)TranslateManager.TextType.STADIUM_NAME), j, true, 0);
				j++;
				}
			}
		}
		else
		{
			// Court IDs are treated as 1-based row numbers, so a selected court ID of 3 scrolls to
			// row 2.
			selectID = (DataManager.Instance.GetStadiumInfo(selectedStadiumID).GetSelectedCourtID()-1);
			Debug.Log(DataManager.Instance.GetStadiumInfo(selectedStadiumID).stadiumName + "   " + selectID);
			scrollerScript.SetListScrollerIndex(selectID);
			scrollerScript.ObjectList(courtList);
			
			for(int i = 0; i < courtList.Count; i++)
			{
				scrollerScript.SetViewImage(scrollerScript.GetObjectList()[i], true, "ScrollBarFont");
				scrollerScript.SetViewImage(scrollerScript.GetObjectList()[i], false, "ScrollBarImage");
				scrollerScript.SetTextIntoList(TranslateManager.Instance.TranslateSelectedTextOnly(courtList[i].courtName, (int)TranslateManager.TextType.COURT_NAME), i, false, 0);
			}
		}
		changeCategory = true;
		
		// Must be refreshed before UpdateButtons and UpdateScrollerBars, which both index these
		// rows.
		refListObjects = scrollerScript.GetObjectList();
		
		UpdateButtons();
		UpdateScrollerBars(selectID);
	}
	
	public void BuyItem()
	{
		ShowFrame(false);
		
		// A value such as "2-5" gives row 2 and item ID 5. The ID names a stadium in category 0
		// and a court otherwise.
		string[] divided = tempHoldData.Split(new Char[]{'-'});
		int sdm_index = int.Parse(divided[0]);
		int id = int.Parse(divided[1]);
		
		int playerCash = DataManager.Instance.GetPlayerCash();
		if (category == 0) {
			stadiumCost = DataManager.Instance.GetStadiumInfo(id).price;
		} else {
			stadiumCost = DataManager.Instance.GetCourtInfo(id).price;
		}
		
		// When cash is short nothing is bought and the frame stays closed.
		if (playerCash >= stadiumCost)
		{
			PurchasingScript tempPurchasingScript = null;
			if (purchasingScriptRef != null) {
				tempPurchasingScript = purchasingScriptRef;
			} else {
				// If no PurchasingScript is assigned, the parent's is used. If neither exists, the
				// item is still unlocked and saved, but no charge or log is made.
				tempPurchasingScript = transform.parent.GetComponent<PurchasingScript>();
			}
			
			if (category == 0) {
				DataManager.Instance.GetStadiumInfo(id).SetIsLocked(false);
				if (DataManager.Instance.OnPurchaseStadium != null)
					DataManager.Instance.OnPurchaseStadium();
			} else {
				// Unlocks the court for the selected stadium and makes it the selected court.
				EquipItem(id.ToString());
				Debug.Log("CALL");
				if (DataManager.Instance.OnPurchaseCourt != null)
					DataManager.Instance.OnPurchaseCourt();
			}
			
			if (tempPurchasingScript != null) {
				tempPurchasingScript.Purchase(stadiumCost, null, true);
				if (category == 0) {
					FlurryLogManager.Instance.LogPurchaseStadium(DataManager.Instance.GetStadiumInfo(id).stadiumName);
				} else {
					FlurryLogManager.Instance.LogPurchaseCourt(DataManager.Instance.GetCourtInfo(id).courtName, DataManager.Instance.GetStadiumInfo(selectedStadiumID).stadiumName);
				}
			}
			
			DataManager.Instance.SavePurchasedStadiumList();
			
			UpdateButtons();
			UpdateScrollerBars(sdm_index);
		}
	}
	
	public void EquipItem(string receiveData)
	{
		// In category 0 the ID is used directly as the row. For courts the ID is added to the
		// unlocked list only if absent, so there are no duplicates, then selected, and its row is
		// ID - 1.
		int id = int.Parse(receiveData);
		DataManager.StadiumInfo info = DataManager.Instance.GetStadiumInfo(selectedStadiumID);
		int selectID = 0;
		if (category == 0) {
			selectID = id;
		} else {
			if (info.GetUnlockedCourtIDs().Contains(id) == false) {
				info.AddUnlockedCourtID(id);
			}
			info.SetSelectedCourtID(id);
			selectID = id - 1;
		}
		
		UpdateButtons();
		UpdateScrollerBars(selectID);
		
		scrollerScript.SetListScrollerIndex(selectID);
		scrollerScript.SetListContainerPos(selectID, true);
		
		DataManager.Instance.SavePurchasedStadiumList();
	}
	
	public void UpdateScrollerBars(int index)
	{		
		DataManager.CourtInfo displayCourtInfo;
		
		// The row's purchase button parameter ("row-id") supplies the selected stadium's row and
		// ID.
		string[] data = FindObjectInObject(index, "PurchaseBtn").GetComponent<ButtonEvent>().methodParameter.Split(new Char[]{'-'});
		if(category == 0)
		{
			selectedStadiumIndex = int.Parse(data[0]);
			selectedStadiumID = int.Parse(data[1]);
		
			DataManager.StadiumInfo displayStadiumInfo = DataManager.Instance.GetStadiumInfo(selectedStadiumID);
			
			// ShowScore chooses the exhibition texture path; otherwise the shop path is loaded.
			if (ShowScore == true)
			{
				displayImageRenderer.material.mainTexture = Resources.Load(displayStadiumInfo.texturePathInExhibition) as Texture;
			}
			else
			{
				displayImageRenderer.material.mainTexture = Resources.Load(displayStadiumInfo.texturePathInShop) as Texture;
			}
			
			// ------ Category 0 ------
			TranslateManager.Instance.ChangeBitMapFont(displayName); // sprite font
			
			displayName.text = TranslateManager.Instance.TranslateSelectedTextOnly(displayStadiumInfo.stadiumName, (int)TranslateManager.TextType.STADIUM_NAME);
			
			DisableBtnCategory(selectedStadiumID);
			
			// Falls back to the first court when the stadium's selected court ID has no CourtInfo.
			displayCourtInfo = DataManager.Instance.GetCourtInfo(displayStadiumInfo.GetSelectedCourtID()); 			
			
			if(displayCourtInfo == null)
			{
				displayCourtInfo = courtList[0];
			}
			
			// Confirm is enabled only for an unlocked stadium, looked up through the visible-ID
			// map.
			int d_StadiumID = visibleStadiumIDList[selectedStadiumIndex];
			DataManager.StadiumInfo TestingStadiumInfo = DataManager.Instance.GetStadiumInfo(d_StadiumID);
			if (TestingStadiumInfo.GetIsLocked() == true) 
			{
				confirmButtonEvent.DisableButton();
			}
			else
			{
				confirmButtonEvent.EnableButton();
			}
			
			if(changeCategory)
			{
				changeCategory = false;
			}
			else
			{
				// Moves the highlight from the previously selected row to the new one.
				FindObjectInObject(previousSelection, "EquipBarBtn").GetComponent<ButtonEvent>().DeselectButton();
			}
			
			FindObjectInObject(index, "EquipBarBtn").GetComponent<ButtonEvent>().SelectButton();
		}
		else
		{			
			// In the court category, the index is the court's position in courtList.
			displayCourtInfo = courtList[index];
		}
		
		// The court preview is shown only when both its exhibition and shop texture paths are
		// non-empty.
		if(displayCourtInfo.textureInExhibition != string.Empty && displayCourtInfo.textureInShop != string.Empty)
		{
			displayCourtRenderer.gameObject.SetActive(true);
			
			if (ShowScore == true)
			{
				displayCourtRenderer.material.mainTexture = Resources.Load(displayCourtInfo.textureInExhibition) as Texture;
			}
			else
			{
				displayCourtRenderer.material.mainTexture = Resources.Load(displayCourtInfo.textureInShop) as Texture;
			}
		}
		else
		{
			displayCourtRenderer.gameObject.SetActive(false);
		}
		
		previousSelection = index;
	}
	
	void DisableBtnCategory(int DataManagerStadiumListID)
	{
		DataManager.StadiumInfo TestingStadiumInfo = DataManager.Instance.GetStadiumInfo(DataManagerStadiumListID);
		
		// The court tab is disabled and the lock overlay shown when the stadium is locked or
		// LockCourt is set.
		if(TestingStadiumInfo.GetIsLocked() || LockCourt)
		{
			catergoryList[1].DisableButton();
			DisplayLock.SetActive(true);
		}
		else
		{
			catergoryList[1].DeselectButton();
			DisplayLock.SetActive(false);
		}
	}
	
	GameObject FindObjectInObject(int index, string name)
	{		
		Debug.Log(index + "  " + name);
		return refListObjects[index].transform.FindChild(name).gameObject;
	}
	
	public int GetSelectedStadiumIndex()
	{
		return this.selectedStadiumIndex;
	}
	
	public void SetSelectedStadiumIndex(int values)
	{
		this.selectedStadiumIndex = values;
	}
	
	void UpdateButtons()
	{
		foreach(ButtonEvent btn in catergoryList)
		{
			btn.DeselectButton();
		}
		
		catergoryList[category].SelectButton();
		
		for(int i = 0; i < refListObjects.Count; i++)
		{
			Transform EquipBtn = refListObjects[i].transform.FindChild("EquipBarBtn");
			Transform PriceBtn = refListObjects[i].transform.FindChild("PurchaseBtn");
			
			if(category == 0)
			{
				// Row i is resolved through the visible-ID map, matching how SelectCategory filled
				// the rows.
				DataManager.StadiumInfo displayStadiumInfo = DataManager.Instance.GetStadiumInfo(visibleStadiumIDList[i]);
				
				if (displayStadiumInfo.isVisible == true)
				{
					//show equip or price
					ShowScrollerMenuButton(EquipBtn, PriceBtn, displayStadiumInfo.GetIsLocked());
				
					//enable or disable price button
					if(DataManager.Instance.GetPlayerCash() >= displayStadiumInfo.price)
					{
						// Affordable prices stay clickable. Otherwise the button is disabled, for
						// example cash 900 against a price of 1000.
						PriceBtn.GetComponent<ButtonEvent>().DeselectButton();
					}
					else
					{
						PriceBtn.GetComponent<ButtonEvent>().DisableButton();
					}
				}
			}
			else
			{
				// A court unlocked in the selected stadium shows Equip. Any other court, or a
				// stadium with no unlocked list, shows its price.
				if (DataManager.Instance.GetStadiumInfo(selectedStadiumID).GetUnlockedCourtIDs() != null) {
					if (DataManager.Instance.GetStadiumInfo(selectedStadiumID).GetUnlockedCourtIDs().Contains(courtList[i].ID) == true) {
						ShowScrollerMenuButton(EquipBtn, PriceBtn, false);
					} else {
						ShowScrollerMenuButton(EquipBtn, PriceBtn, true);
					}
				} else {
					ShowScrollerMenuButton(EquipBtn, PriceBtn, true);
				}
				
				//enable or disable price button
				if(PriceBtn.gameObject.activeSelf)
				{
					if(DataManager.Instance.GetPlayerCash() >= courtList[i].price)
					{
						PriceBtn.GetComponent<ButtonEvent>().DeselectButton();
					}
					else
					{
						PriceBtn.GetComponent<ButtonEvent>().DisableButton();
					}
				}
				// Every equip button is reset first, so only the court whose ID matches the
				// stadium's selected court ends up highlighted.
				EquipBtn.GetComponent<ButtonEvent>().DeselectButton();
				
				if (DataManager.Instance.GetStadiumInfo(selectedStadiumID).GetSelectedCourtID() == courtList[i].ID) {
					EquipBtn.GetComponent<ButtonEvent>().SelectButton();
				}
			}
		}	
	}
			
	/// <summary>
	/// Shows exactly one of the two buttons; when showPrice is true, equip is hidden.
	/// </summary>
	void ShowScrollerMenuButton(Transform EquipBtn, Transform PriceBtn, bool showPrice)
	{
		if(showPrice)
		{		
			EquipBtn.gameObject.SetActive(false);
			PriceBtn.gameObject.SetActive(true);
		}
		else
		{
			EquipBtn.gameObject.SetActive(true);
			PriceBtn.gameObject.SetActive(false);
		}
	}
	
	#region Message Box Function
	// for stadiums
	public void SelectToPurchaseStadium(string param)
	{
		// Kept for BuyItem, which runs only after the user confirms the message box.
		tempHoldData = param;
		string[] divided = param.Split(new Char[]{'-'});
		int sdm_index = int.Parse(divided[0]);
		int id = int.Parse(divided[1]);
		
		UpdateScrollerBars(sdm_index);
		scrollerScript.SetListContainerPos(sdm_index, true);
		
		ShowMessageBox("UNLOCK THIS STADIUM WITH J$000?", DataManager.Instance.GetStadiumInfo(id).price);
	}
	
	// for courts
	public void SelectToPurchaseCourt(string param)
	{
		tempHoldData = param;
		string[] divided = param.Split(new Char[]{'-'});
		int sdm_index = int.Parse(divided[0]);
		int id = int.Parse(divided[1]);
		
		UpdateScrollerBars(sdm_index);
		scrollerScript.SetListContainerPos(sdm_index, true);
		
		ShowMessageBox("UNLOCK THIS COURT WITH J$000?", DataManager.Instance.GetCourtInfo(id).price);
	}
	
	public void ShowMessageBox(string message, int price)
	{
		ShowFrame(true);
		message = TranslateManager.Instance.TranslateSelectedTextOnly(message, (int)TranslateManager.TextType.NORMAL);
		// The "000" placeholder is replaced after translation, so a price of 1500 reads "J$1500".
		message = message.Replace("000", price.ToString());
		// ------ message font 01 ------
		TranslateManager.Instance.ChangeBitMapFont(messageFont01); // sprite font
		
		// Breaks the message into lines through DataManager's helper, passing 20 as its length
		// argument.
		messageFont01.text = DataManager.Instance.SetStringIntoSeveralLine(message, 20);
		messageFont01.Commit();
	}
	
	public void ShowFrame(bool isShown)
	{
		messageMenu.SetActive(isShown);
		if(isShown)
		{
			// Translation runs only when the frame is shown.
			TranslateManager.Instance.TranslateTextInObject(messageMenu);
		}
	}
	
	public void SelectCancel()
	{
		ShowFrame(false);
	}
	#endregion
	#endregion

	void OnDestroy()
	{
		// Drops the material's reference to the Resources-loaded stadium texture so that
		// UnloadUnusedAssets can release it.
		displayImageRenderer.material.mainTexture = null;
		
		Resources.UnloadUnusedAssets();
	}
}
