/*
 * Lets the player assign stored items to carry slots before play, working on a copy of the saved
 * item counts. GiveBackItem opens the picker for a slot and, if that slot already holds an item,
 * adds one back to the copied count. EquipItem toggles the chosen item for the slot, ConfirmItem
 * takes one away and shows its icon on the slot, and backItem restores the slot's earlier item.
 * Confirm writes the copied counts back and saves them, while GoBack clears every carried slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class JsPlusPopUpMenu : MonoBehaviour {
	
	
	public ScrollerScript JsPlusPopUpScroller;

	private List<GameObject> jsPlusItemList;
	/// <summary>
	/// Copied counts that slot choices change; the saved list is replaced by it only in Confirm.
	/// </summary>
	private List<ItemDatabase.UniversalItemSaveData> jsPlusItemDataList;
	
	private int currentSelectedSlot;
	
	private string currentSelectedID;
	private int currentSelectItem = -1;
	private bool holdItem;
	
	private int previousSelectItem = -1;
	public exSpriteFont displayTextRef;
	public ButtonEvent[] itemSlot;

	public GameObject PowerUpFrame;
	// Use this for initialization
	public void Initialize() {
		
		jsPlusItemDataList = new List<ItemDatabase.UniversalItemSaveData>();
		
		JsPlusPopUpScroller.ObjectList(ItemDatabase.Instance.GetVisibleJsPlusCategoryList(),1);
		JsPlusPopUpScroller.SetMaskingList();
		
		// Copies each entry field by field so later changes do not touch the saved entries until
		// Confirm.
		foreach(ItemDatabase.UniversalItemSaveData item in DataManager.Instance.UniversalItemList)
		{
			ItemDatabase.UniversalItemSaveData itemData = new ItemDatabase.UniversalItemSaveData();
			itemData.itemID = item.itemID;
			itemData.amount = item.amount;
			jsPlusItemDataList.Add( itemData );
		}
		
		jsPlusItemList = JsPlusPopUpScroller.GetObjectList();
		
		if(jsPlusItemDataList.Count == 0)
		{
			displayTextRef.gameObject.SetActive(true);
			displayTextRef.text = "No Item Available.";
			JsPlusPopUpScroller.selectedBox.SetActive(false);
		}
		else
		{
			displayTextRef.gameObject.SetActive(false);
			displayTextRef.text = string.Empty;
			JsPlusPopUpScroller.selectedBox.SetActive(true);
		}
		
		PowerUpFrame.SetActive (false);
		
	}
	
	//Equip Item
	public void EquipItem(string ItemIndex)
	{
		string[] params1 = ItemIndex.Split('-');
		string itemID = params1[0];

		previousSelectItem = currentSelectItem;

		currentSelectItem = int.Parse( params1[1] );

		if (currentSelectItem != previousSelectItem)
		{
		currentSelectedID = itemID;

		DataManager.Instance.ItemCarryed[currentSelectedSlot] = ItemDatabase.Instance.GetJsPlusItemType(itemID);

		JsPlusPopUpScroller.SetListContainerPos(currentSelectItem,true);
	
			if(previousSelectItem != -1)
			{
				jsPlusItemList[previousSelectItem].transform.FindChild("EquipBarBtn").GetComponent<ButtonEvent>().DeselectButton();
			}
		}
		else
		{
			Debug.Log( itemID );
			currentSelectedID = string.Empty;
			currentSelectItem = -1;
			DataManager.Instance.ItemCarryed[currentSelectedSlot] = ItemDatabase.JsPlusItemType.NONE;
		}
	}
	
	
	public void Confirm()
	{
		DataManager.Instance.UniversalItemList = jsPlusItemDataList;
		DataManager.Instance.SaveStorageList();
	}
	
	public void GoBack()
	{
		
		for(int i = 0; i < DataManager.Instance.ItemCarryed.Count; i++)
		{
			DataManager.Instance.ItemCarryed[i] = ItemDatabase.JsPlusItemType.NONE;
		}
		
	}
	
	public void ConfirmItem()
	{
		TakeAwayItem();
		Reset();
	}
	
	/// <summary>
	/// When the slot held an item on opening, GiveBackItem added one back, so this takes that one
	/// again and restores its type; otherwise the slot is emptied.
	/// </summary>
	public void backItem()
	{
		if(holdItem && previousSelectItem != -1)
		{
			jsPlusItemDataList[previousSelectItem].amount--;
			DataManager.Instance.ItemCarryed[currentSelectedSlot] = ItemDatabase.Instance.GetJsPlusItemType(jsPlusItemDataList[previousSelectItem].itemID);
		}
		else
		{
			DataManager.Instance.ItemCarryed[currentSelectedSlot] = ItemDatabase.JsPlusItemType.NONE;
		}
		
		Reset();
	}
	
	void Reset ()
	{
		for (int i = 0; i < jsPlusItemList.Count; i++)
		{
			jsPlusItemList [i].transform.FindChild ("EquipBarBtn").GetComponent<ButtonEvent> ().DeselectButton ();
		}
		
		itemSlot[currentSelectedSlot].DeselectButton();
		
		currentSelectedID = string.Empty;
		currentSelectItem = -1;
		previousSelectItem = -1;
		
		holdItem = false;
		
		PowerUpFrame.SetActive(false);
	}
	
	/// <summary>
	/// The parameter is "slot" for an empty slot or "slot-id" for a filled one. For a filled slot
	/// the matching item's count goes up by one, so its unit is back in the pool while the picker
	/// is open.
	/// </summary>
	public void GiveBackItem( string itemId )
	{

		string[] params1 = itemId.Split('-');
		
		string id = string.Empty;
		
		currentSelectedSlot = int.Parse( params1[0] );
		
		PowerUpFrame.SetActive(true);
		TranslateManager.Instance.TranslateTextInObject (PowerUpFrame);
		
		if(params1.Length > 1)
		{
			
			id = params1[1];
			holdItem = true;
			
		}
		
		
		for(int i = 0; i < jsPlusItemDataList.Count; i++)
		{
		
		ButtonEvent equipButton = jsPlusItemList[i].transform.FindChild("EquipBarBtn").GetComponent<ButtonEvent>();
		
			// Equip buttons for items with no units left are disabled.
			if(jsPlusItemDataList[i].amount <= 0)
			{
				equipButton.DisableButton();
			}
			else
			{
				equipButton.DeselectButton();
			}
			
			if(jsPlusItemDataList[i].itemID == id)
			{
		
				currentSelectedID = id;
				currentSelectItem = i;
				previousSelectItem = i;
				
				jsPlusItemDataList[i].amount++;
				
				equipButton.SelectButton();
			}
		
			JsPlusPopUpScroller.SetTextIntoList(" X " + jsPlusItemDataList[i].amount, i, false, 0);
		}
		
		if (previousSelectItem != -1)
		{
			jsPlusItemList[previousSelectItem].transform.FindChild("EquipBarBtn").GetComponent<ButtonEvent>().SelectButton();
		}
		
	}
	
	/// <summary>
	/// Gives the slot the chosen item's icon and takes one unit from the copied count, or the
	/// empty-slot icon when nothing is chosen.
	/// </summary>
	void TakeAwayItem()
	{
		
		ButtonEvent buttonPowerUpSlot = itemSlot[currentSelectedSlot];
		
		string textureFolderPath = "UI/StoreJSPlus/";
		
		string textureName = "js_newSlot";
		
		//Note: We only reduce the amount when we Confirm. Therefore the amount will be the actual amount instead of virtual amount
		
		if(currentSelectedID != string.Empty)
		{
			for(int i = 0; i < jsPlusItemDataList.Count; i++)
			{	
					
					// The icon comes from the category at the same index as the item, so both
					// lists must share one order.
					string iconName = textureFolderPath + ItemDatabase.Instance.jsPlusCategoryList[i].categoryTextureNameSelect.Replace("_category",string.Empty);
					
					if(jsPlusItemDataList[i].itemID == currentSelectedID)
					{
					
						jsPlusItemDataList[i].amount--;
						
						buttonPowerUpSlot.ButtonDown = (Texture)Resources.Load(iconName);
						buttonPowerUpSlot.ButtonUp = (Texture)Resources.Load(iconName);
						buttonPowerUpSlot.ButtonSelected = (Texture)Resources.Load(iconName);
						buttonPowerUpSlot.ButtonSelectedDown = (Texture)Resources.Load(iconName);
						
						// Stores "slot-id", e.g. "2-uni_1", so reopening this slot passes the item
						// back to GiveBackItem.
						buttonPowerUpSlot.methodParameter = currentSelectedSlot + "-" + jsPlusItemDataList[i].itemID;
						
					}

			}
			
		}
		else
		{
		buttonPowerUpSlot.ButtonDown = (Texture)Resources.Load(textureFolderPath + textureName);
		buttonPowerUpSlot.ButtonUp = (Texture)Resources.Load(textureFolderPath + textureName);
		buttonPowerUpSlot.ButtonSelected = (Texture)Resources.Load(textureFolderPath + textureName);
		buttonPowerUpSlot.ButtonSelectedDown = (Texture)Resources.Load(textureFolderPath + textureName);
		
		buttonPowerUpSlot.methodParameter = currentSelectedSlot.ToString();
		}
		
		buttonPowerUpSlot.Reset();
		buttonPowerUpSlot.DeselectButton ();
		
		
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
}
