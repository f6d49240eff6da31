/*
 * Runs the shop screen for one item category: a preview avatar wears the selected item, its
 * preview sprite and price are shown, and the cost or purchase button reflects ownership and cash.
 * Initialize must run before browsing, since it fills the item list, the avatar controller and the
 * saved outfit every preview starts from. NextItem and PrevItem wrap the index, then
 * UpdateItemDisplay redraws avatar, preview and buttons. BuyItem subtracts the price through
 * DataManager, animates the cash label through JcashScript and equips the item, saving it for the
 * displayed character.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemShopMenu : MonoBehaviour 
{
	public Camera cameraMain;	
	public Camera cameraUI;
	public Light lightRef;
    public exSpriteFont cashDisplayTextRef;
    public GameObject avatarModel;
    public GameObject cost;
    public GameObject purchase;
    public JcashScript cashMenu;
    public exSpriteFont categoryName;
    public exSpriteFont itemPrice;
    public exSprite item;
    /// <summary>
    /// Outfit as it was when Initialize ran; each preview clones it, so parts from the previously
    /// viewed item never carry over.
    /// </summary>
    private CharacterPartController.CharacterPartData originalCharacterPartData;
    private CharacterPartController.CharacterPartData displayCharacterPartData;
    private CharacterPartController displayCharacterPartController;
    private exAtlas atlas;
	
    private List<ItemDatabase.IItemData> itemList;
    /// <summary>
    /// Index into itemList; InitItemList replaces this starting value.
    /// </summary>
    private int itemIndexInItemDatabase = 2;
    /// <summary>
    /// Cached cash, refreshed from DataManager in UpdateButtons and after a purchase.
    /// </summary>
    private int playerJcash;
    private ButtonEvent costButton;

    private void Awake()
    {
        // Hidden before Start; UpdateButtons later chooses between cost and purchase.
        purchase.SetActive(false);
    }

    // Use this for initialization
    void Start () 
    {
		cameraUI.orthographicSize = Screen.height * 0.5f;
		TurnOffCameras ();
        // UpdateButtons depends on this reference, so it must run after Start.
        costButton = cost.GetComponent<ButtonEvent>();
	}

    public void Initialize ()
	{

        playerJcash = DataManager.Instance.GetPlayerCash();

        displayCharacterPartController = GetComponent<CharacterCustomize>().GetAvatarGameObject().GetComponentInChildren<CharacterPartController>();
        displayCharacterPartData = DataManager.Instance.GetCharacterEquippedPartData(DataManager.Instance.CharacterDisplay, null);
        // The clone keeps the baseline apart from the display data that previews change.
        originalCharacterPartData = displayCharacterPartData.Clone();
        displayCharacterPartController.UpdateAllParts(displayCharacterPartData, false);

        InitItemList();
	}

	public void TurnOnCameras ()
	{

        // Refreshes the Jcash label from DataManager before subscribing.
        cashMenu.Init();
        SceneController.Instance.cameraUI = cameraUI;

        cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive (true);

		// Removed again in TurnOffCameras and OnDestroy, so cash changes redraw buttons only while
		// the shop is shown.
		cashMenu.OnCashUpdateCallbackFunctions += UpdateButtons;

		if (lightRef != null)
			lightRef.enabled = true;

		if (GetComponent<CharacterCustomize> () != null)
			GetComponent<CharacterCustomize>().ShowCharacter();

		SetStartingAmount (DataManager.Instance.GetPlayerCash());
	}

	public void TurnOffCameras ()
	{
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive (false);

		cashMenu.OnCashUpdateCallbackFunctions -= UpdateButtons;

		if (lightRef != null)
			lightRef.enabled = false;
	}

	void OnDestroy()
	{
		cashMenu.OnCashUpdateCallbackFunctions -= UpdateButtons;
	}

	public void SetStartingAmount(int startingAmount)
	{
		cashDisplayTextRef.text = startingAmount.ToString ();
	}

    public void NextItem()
    {
        itemIndexInItemDatabase++;
        // With 5 items, index 4 becomes 5, which wraps to 0.
        itemIndexInItemDatabase = (itemIndexInItemDatabase >= itemList.Count) ? 0 : itemIndexInItemDatabase;
        UpdateItemDisplay();
    }

    public void PrevItem()
    {
        itemIndexInItemDatabase--;
        // With 5 items, index 0 becomes -1, which wraps to 4.
        itemIndexInItemDatabase = (itemIndexInItemDatabase < 0) ? itemList.Count - 1 : itemIndexInItemDatabase;
        UpdateItemDisplay();
    }

    public void BuyItem()
    {
        // The price comes from the label text under cost, so that label must hold a plain integer
        // or int.Parse throws.
        int price = int.Parse(cost.GetComponentInChildren<exSpriteFont>().text);
        // Short cash does nothing here; UpdateButtons already disables the cost button then.
        if (price <= playerJcash)
        {
            DataManager.Instance.MinusPlayerCash(price);
            // playerJcash still holds the old cash, so with 500 cash and price 120 the label
            // counts 500 to 380 and shows "-120"; this SetAmount also fires the cash callback.
            cashMenu.SetAmount(playerJcash, playerJcash - price , cost.gameObject, "close");
            cost.SetActive(false);
            purchase.SetActive(true);
            playerJcash = DataManager.Instance.GetPlayerCash();

            EquipItem();
        }
    }
	
	public void GoBackMenu()
	{
		SceneController.Instance.GoBackToPreviousScene();
	}
	
	public void OnApplicationQuit()
	{
	}
	
	public void EquipItem()
	{
        ItemDatabase.IItemData currentItem = itemList[itemIndexInItemDatabase];

        ItemDatabase.ItemSaveData item = DataManager.Instance.FindPurchasedItem(DataManager.Instance.itemsPurchasedData, DataManager.Instance.CurrentSelectedCategory.categoryID, currentItem.GetItemID());

        // Conflicts are cleared before this item's flag is set below, so it ends up equipped.
        currentItem.UnequipConflictedItems(DataManager.Instance.itemsPurchasedData);

        // Null means the item was not bought before, so a new save entry is added.
        if (item == null)
		{
            item = new ItemDatabase.ItemSaveData(DataManager.Instance.CurrentSelectedCategory.categoryID, currentItem.GetItemID(), true);
            DataManager.Instance.itemsPurchasedData.Add(item);
		}
		else
		{
			item.isEquipped = true;
		}
		
		// Saves the updated purchase list for the character being displayed.
		DataManager.SetCharacterItemsPurchasedData(DataManager.Instance.CharacterDisplay, DataManager.Instance.itemsPurchasedData);
        UpdateButtons();
	}

	private void InitItemList()
	{
        categoryName.text = DataManager.Instance.CurrentSelectedCategory.categoryName;

        // Only visible items can be browsed.
        itemList = DataManager.Instance.CurrentSelectedCategory.GetVisibleItemList();

		string equippedItemID = string.Empty;
		List<ItemDatabase.ItemSaveData> itemsPurchasedDataEquipped = DataManager.Instance.GetCharacterItemsEquippedData(DataManager.Instance.itemsPurchasedData);
		// The first equipped entry in this category decides the starting item.
		foreach (ItemDatabase.ItemSaveData data in itemsPurchasedDataEquipped) 
		{
			if(data.categoryID == DataManager.Instance.CurrentSelectedCategory.categoryID)
			{
				equippedItemID = data.itemID;
				break;
			}
		}

		itemIndexInItemDatabase = -1;
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].GetItemID() == equippedItemID)
            {
                itemIndexInItemDatabase = i;
                break;
            }
        }

		// Falls back to the first item when nothing is equipped or the equipped item is not
		// visible.
		if(itemIndexInItemDatabase == -1)
			itemIndexInItemDatabase = 0;

        UpdateItemDisplay();
	}

    private void UpdateItemDisplay()
    {
        UpdateItemOnCharacter();
        UpdateItemInPreview();
        UpdateButtons();
    }

    private void UpdateItemOnCharacter()
    {
        ItemDatabase.IItemData itemSelected = itemList[itemIndexInItemDatabase];
        // Starts each preview from the original outfit, not from the last preview.
        displayCharacterPartData = originalCharacterPartData.Clone();
        itemSelected.EquipItem(displayCharacterPartData, DataManager.Instance.CharacterDisplay);
        displayCharacterPartController.UpdateAllParts(displayCharacterPartData, false);
    }

    private void UpdateItemInPreview()
    {
        ItemDatabase.IItemData itemSelected = itemList[itemIndexInItemDatabase];

        // The atlas is cached and reloaded only when the item uses an atlas with a different name.
        if (atlas == null)
        {
            atlas = Resources.Load("Atlas/" + itemSelected.GetItemPreviewAtlasName(), typeof(exAtlas)) as exAtlas;
        }
        
        if (atlas.name != itemSelected.GetItemPreviewAtlasName())
        {
            atlas = Resources.Load("Atlas/" + itemSelected.GetItemPreviewAtlasName(), typeof(exAtlas)) as exAtlas;
        }
        // The sprite is found by texture name inside the loaded atlas.
        item.SetSprite(atlas, atlas.GetIndexByName(itemSelected.GetItemPreviewTextureName()), false);
        itemPrice.text = itemSelected.GetItemPrice().ToString();
    }

    private void UpdateButtons()
    {
        ItemDatabase.IItemData itemSelected = itemList[itemIndexInItemDatabase];
        ItemDatabase.ItemSaveData item = DataManager.Instance.FindPurchasedItem(DataManager.Instance.itemsPurchasedData, DataManager.Instance.CurrentSelectedCategory.categoryID, itemSelected.GetItemID());

        // Cash may have changed through the Jcash callback, so it is read fresh.
        playerJcash = DataManager.Instance.GetPlayerCash();

        // For owned items the purchase button replaces cost, and its selected state mirrors
        // isEquipped.
        if (item != null)
        {
            if (item.isEquipped)
            {
                cost.SetActive(false);
                purchase.SetActive(true);
                purchase.GetComponent<ButtonEvent>().SelectButton();
            }
            else
            {
                cost.SetActive(false);
                purchase.SetActive(true);
                purchase.GetComponent<ButtonEvent>().DeselectButton();
            }
        }
        else
        {
            cost.SetActive(true);
            purchase.SetActive(false);
        }

        // activeInHierarchy is also false under an inactive parent, in which case the cost button
        // state is left unchanged.
        if (cost.activeInHierarchy)
        {
            int price = itemSelected.GetItemPrice();
            // For example, price 300 with 250 cash disables the button, while 300 cash enables it.
            if (playerJcash < price)
            {
                costButton.DisableButton();
            }
            else
            {
                costButton.EnableButton();
            }
        }
    }


}
