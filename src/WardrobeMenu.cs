/*
 * Drives the wardrobe screen: a row of category buttons, a scroll list of items for the selected
 * category, and a character avatar that previews the highlighted item. SetCharacterSelection
 * builds the buttons once. SelectCategory then loads that category's items, snapshots the
 * character's equipped parts and previews the equipped or first item. The scroller callback,
 * SelectToPurchase and EquipItem all go through UpdateItemOnCharacter, which applies one item to a
 * fresh copy of the snapshot and refreshes each row's equip or purchase button. itemList,
 * refListObjects and itemIndexInItemDatabase are matched by position, so they must stay aligned.
 */
using UnityEngine;
using System.Collections.Generic;

public class WardrobeMenu : MonoBehaviour
{
    public ScrollerScript scrollerScript;
    public CharacterCustomize characterCustomizeScript;

    public GameObject categoryObject;

    public ButtonEvent confirmButtonEvent;
    public exSpriteFont displayTextRef;

    public GameObject messageMenu;
    public exSpriteFont messageFont01;
    public exSpriteFont messageFont02;

    public exSpriteFont displayTextDescription;
    public GameObject wardrobeDescription;
    /// <summary>
    /// Equipped parts captured when a category is selected; each preview starts from a clone of it.
    /// </summary>
    private CharacterPartController.CharacterPartData originalCharacterPartData;
    /// <summary>
    /// Working copy that a previewed item is applied to before it is pushed to the part controller.
    /// </summary>
    private CharacterPartController.CharacterPartData displayCharacterPartData;
    private CharacterPartController displayCharacterPartController;
    private int playerJcash;
    /// <summary>
    /// Index into both the visible category list and categoryTypeList, set by SelectCategory.
    /// </summary>
    private int categorySelectedIndex;
    /// <summary>
    /// How many category buttons are shown at once.
    /// </summary>
    public int maxDisplayCategory = 4;
    private int displayCount;
    /// <summary>
    /// First category button shown; RefreshCategoryList shows maxDisplayCategory buttons starting
    /// here.
    /// </summary>
    private int displayIndex;
    private GameObject categoryContainer;
    /// <summary>
    /// Price taken from SelectToPurchase, shown in the prompt and checked in BuyItem.
    /// </summary>
    private int clothCost = 0;
    // NOTE: itemList and refListObjects contains every object in wardrobe
    // NOTE: itemIndexInItemDatabase needs to be consistent to itemList
    private List<GameObject> categoryTypeList = new List<GameObject>();
    private List<ItemDatabase.IItemData> itemList = new List<ItemDatabase.IItemData>();
    private List<GameObject> refListObjects = new List<GameObject>();
    /// <summary>
    /// A position in itemList and refListObjects, not an item ID; InitItemList sets it to the
    /// equipped item's position, or 0.
    /// </summary>
    private int itemIndexInItemDatabase = 1;

    /// <summary>
    /// Loads the current category's visible items into the scroller and subscribes
    /// UpdateItemOnCharacter to its scroll callback. hasConfirmButton shows or hides the confirm
    /// button.
    /// </summary>
    public void Initialize(bool hasConfirmButton)
    {
        ShowFrame(false);

        itemList = DataManager.Instance.CurrentSelectedCategory.GetVisibleItemList();

        scrollerScript.ObjectList(itemList);
        // Row objects come back from the scroller in the same order as itemList.
        refListObjects = scrollerScript.GetObjectList();
        scrollerScript.SetMaskingList();
        scrollerScript.OnUpdateCallbackFunctions += UpdateItemOnCharacter;

        TranslateManager.Instance.TranslateTextInObject(gameObject);

        confirmButtonEvent.gameObject.SetActive(hasConfirmButton);
    }

    /// <summary>
    /// Adds the hidden items the player already owns to itemList. It then selects the item equipped
    /// in this category, or index 0 when none matches, and refreshes the scroller rows and the
    /// preview.
    /// </summary>
    void InitItemList()
    {
        string equippedItemID = string.Empty;
        bool hasPurchased = false;
        // Show all purchased items
        List<ItemDatabase.IItemData> hiddenItemList = DataManager.Instance.CurrentSelectedCategory.GetHiddenItemList();
        foreach (ItemDatabase.IItemData itemData in hiddenItemList)
        {
            if (DataManager.Instance.IsPurchasedItem(DataManager.Instance.itemsPurchasedData, itemData))
            {
                itemList.Add(itemData);
            }
        }

        // Find the previous equipped item
        List<ItemDatabase.ItemSaveData> charEquippedData = DataManager.Instance.GetCharacterItemsEquippedData(DataManager.Instance.itemsPurchasedData);
        foreach (ItemDatabase.ItemSaveData itemSaveData in charEquippedData)
        {
            // Uses the first saved record that belongs to the current category.
            if (itemSaveData.categoryID == DataManager.Instance.CurrentSelectedCategory.categoryID)
            {
                equippedItemID = itemSaveData.itemID;
                break;
            }
        }

        // Select that same item in itemList
        // If no item is equipped, select the first item in the list
        itemIndexInItemDatabase = -1;
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].GetItemID() == equippedItemID)
            {
                itemIndexInItemDatabase = i;
                hasPurchased = true;
                break;
            }
        }
        if (itemIndexInItemDatabase == -1)
        {
            itemIndexInItemDatabase = 0;
        }

        // An empty list shows a text notice and hides the selection box; the preview call below
        // returns early on an empty list.
        if (itemList.Count == 0)
        {
            displayTextRef.gameObject.SetActive(true);
            displayTextRef.text = "No Item Available.";
            scrollerScript.selectedBox.SetActive(false);
        }
        else
        {
            displayTextRef.gameObject.SetActive(false);
            displayTextRef.text = string.Empty;
            scrollerScript.selectedBox.SetActive(true);
        }

        // The scroller index is set before the list is rebuilt with the extended itemList; each
        // row then gets its preview texture by the same index.
        scrollerScript.SetListScrollerIndex(itemIndexInItemDatabase);

        scrollerScript.ObjectList(itemList);
        for (int i = 0; i < itemList.Count; i++)
        {
            ItemDatabase.IItemData itemData = itemList[i];
            scrollerScript.SetTextureIntoList(i, itemData.GetItemPreviewAtlasName(), itemData.GetItemPreviewTextureName(), "ScrollBarImage");
        }

        UpdateItemOnCharacter(itemIndexInItemDatabase);
    }

    /// <summary>
    /// Called by the category buttons with their index as a string, e.g. '2' for the third visible
    /// category. The order of steps matters. CurrentSelectedCategory is set before
    /// RefreshCategoryList and InitItemList read it. The part snapshot and the part controller are
    /// fetched before InitItemList previews an item on them.
    /// </summary>
    void SelectCategory(string selectIndex)
    {
        // Frees assets left unreferenced by the previous category before the next one loads.
        Resources.UnloadUnusedAssets();

        categorySelectedIndex = int.Parse(selectIndex);
        DataManager.Instance.CurrentSelectedCategory = ItemDatabase.Instance.GetVisibleCategoryList()[categorySelectedIndex];
        itemList = DataManager.Instance.CurrentSelectedCategory.GetVisibleItemList();
		
        RefreshCategoryList();

        displayCharacterPartData = DataManager.Instance.GetCharacterEquippedPartData(DataManager.Instance.CharacterDisplay);
        // Keeps an unmodified copy so every preview can start from the equipped state.
        originalCharacterPartData = displayCharacterPartData.Clone();

        displayCharacterPartController = characterCustomizeScript.GetAvatarGameObject().GetComponentInChildren<CharacterPartController>();
        displayCharacterPartController.UpdateAllParts(displayCharacterPartData);

        InitItemList();

        AddDescription(categorySelectedIndex);
    }

    /// <summary>
    /// Entry point: shows the avatar, builds the category buttons if not yet built, and opens the
    /// first visible category.
    /// </summary>
    public void SetCharacterSelection()
    {
        characterCustomizeScript.ShowCharacter();

        CreateWardrobeCategory();
        SelectCategory("0");
    }

    /// <summary>
    /// Creates one button per visible category under a new container, only on the first call; later
    /// calls just hide the template.
    /// </summary>
    void CreateWardrobeCategory()
    {
        if (categoryTypeList.Count == 0)
        {
            exAtlas categoryAtlas = categoryObject.GetComponent<exSprite>().atlas;
            string buttonAssetPath = "UI/StoreItemSelection/";
            List<ItemDatabase.CategoryData> categoryList = ItemDatabase.Instance.categoryList;
            categoryContainer = new GameObject();
            categoryContainer.name = "CategoryListContainer";
            categoryContainer.transform.parent = categoryObject.transform.parent;
            categoryContainer.transform.localPosition = Vector3.zero;
            categoryContainer.transform.localScale = Vector3.one;

            for (int i = 0; i < categoryList.Count; i++)
            {
                if (categoryList[i].isVisible)
                {
                    GameObject categoryBase = (GameObject)Instantiate(categoryObject);
                    categoryBase.transform.parent = categoryContainer.transform;
                    // Buttons are laid out 116 units apart in visible order, so the third visible
                    // category gets x 232.
                    categoryBase.transform.localPosition = new Vector3(116 * categoryTypeList.Count, 175.5f, -90);
                    categoryBase.transform.localScale = Vector3.one;
                    ButtonEvent buttonEvent = categoryBase.GetComponent<ButtonEvent>();
                    // Down and up states share the deselected texture; only the selected state
                    // differs.
                    buttonEvent.ButtonDown = Resources.Load(buttonAssetPath + categoryList[i].categoryTextureNameDeselect) as Texture;
                    buttonEvent.ButtonUp = Resources.Load(buttonAssetPath + categoryList[i].categoryTextureNameDeselect) as Texture;
                    buttonEvent.ButtonSelected = Resources.Load(buttonAssetPath + categoryList[i].categoryTextureNameSelect) as Texture;
                    buttonEvent.methodTarget = gameObject;
                    buttonEvent.methodName = "SelectCategory";
                    // The parameter is the button's position among visible buttons, which
                    // SelectCategory uses as its index into GetVisibleCategoryList.
                    buttonEvent.methodParameter = categoryTypeList.Count.ToString();
                    buttonEvent.Reset();
                    exSprite categoryText = categoryBase.GetComponent<exSprite>();
                    categoryText.SetSprite(categoryAtlas, categoryAtlas.GetIndexByName(categoryList[i].categoryTextureNameSelect));
                    categoryTypeList.Add(categoryBase);
                }
            }
        }
        // The template stays hidden; only its clones are shown.
        categoryObject.SetActive(false);
    }

    /// <summary>
    /// Shows maxDisplayCategory buttons starting at displayIndex and shifts the container left one
    /// button width per skipped button. For example, with 6 categories, 4 shown and displayIndex 2,
    /// buttons 2 to 5 are shown and the container moves to x -232, so button 2 sits where button 0
    /// was.
    /// </summary>
    void RefreshCategoryList()
    {
        displayCount = 0;
        Debug.Log(categoryTypeList.Count);
        for (int i = 0; i < categoryTypeList.Count; i++)
        {
            // Every button is deselected here; only the selected category is reselected at the
            // end.
            categoryTypeList[i].GetComponent<ButtonEvent>().DeselectButton();
            categoryTypeList[i].SetActive(false);
            if (displayIndex <= i && maxDisplayCategory > displayCount)
            {
                categoryTypeList[i].SetActive(true);
                displayCount++;
            }
        }
        float posZ = categoryContainer.transform.position.z;
        categoryContainer.transform.position = new Vector3(-116 * displayIndex, 0, posZ);
        categoryTypeList[categorySelectedIndex].GetComponent<ButtonEvent>().SelectButton();
    }

    public void nextCategory()
    {
        displayIndex++;
        // Caps displayIndex so the last page stays full: with 6 categories and 4 shown, it stops
        // at 2.
        if (displayIndex >= categoryTypeList.Count - maxDisplayCategory)
        {
            displayIndex = categoryTypeList.Count - maxDisplayCategory;
        }
        RefreshCategoryList();
    }

    public void prevCategory()
    {
        displayIndex--;
        // Never scrolls before the first button.
        if (displayIndex <= 0)
        {
            displayIndex = 0;
        }
        RefreshCategoryList();
    }

    /// <summary>
    /// Buys the item picked in SelectToPurchase at clothCost when the player has enough cash, logs
    /// the purchase and equips the item. With too little cash it only closes the prompt.
    /// </summary>
    public void BuyItem()
    {
        // Finds the row's purchase button by child name, so every row needs a child called
        // PurchaseBtn.
        GameObject purchaseBtn = refListObjects[itemIndexInItemDatabase].transform.FindChild("PurchaseBtn").gameObject;

        ShowFrame(false);

        int playerJcash = DataManager.Instance.GetPlayerCash();
        if (playerJcash >= clothCost)
        {
            // PurchasingScript is fetched from the parent object and given the cost and the row's
            // purchase button.
            transform.parent.GetComponent<PurchasingScript>().Purchase(clothCost, purchaseBtn, true);

            FlurryLogManager.Instance.LogPurchaseWardrobeItem(DataManager.Instance.CurrentSelectedCategory.categoryName, itemList[itemIndexInItemDatabase].GetItemID());

            // Auto Equip
            EquipItem(itemIndexInItemDatabase.ToString());
        }
    }

    // On Click to equip item
    // Save data into DataManager
    public void EquipItem(string receiveData)
    {
        // receiveData is an itemList position as a string. Conflicting items are unequipped first.
        // This item's saved record is then marked equipped, or created already equipped when none
        // exists. The whole list is then saved for the displayed character.
        itemIndexInItemDatabase = int.Parse(receiveData);
        ItemDatabase.IItemData itemData = itemList[itemIndexInItemDatabase];

        // Find the item record in DataManager
        ItemDatabase.ItemSaveData iItemSaveData = DataManager.Instance.FindPurchasedItem(DataManager.Instance.itemsPurchasedData, DataManager.Instance.CurrentSelectedCategory.categoryID, itemData.GetItemID());

        // Unequip the item with the same itemID
        itemData.UnequipConflictedItems(DataManager.Instance.itemsPurchasedData);

        // Is the item not yet purchased?
        if (iItemSaveData == null)
        {
            // Add the new item in
            iItemSaveData = new ItemDatabase.ItemSaveData(DataManager.Instance.CurrentSelectedCategory.categoryID, itemData.GetItemID(), true);
            DataManager.Instance.itemsPurchasedData.Add(iItemSaveData);
        }
        else
        {
            iItemSaveData.isEquipped = true;
        }

        DataManager.SetCharacterItemsPurchasedData(DataManager.Instance.CharacterDisplay, DataManager.Instance.itemsPurchasedData);
        // Previews the item and refreshes buttons, then scrolls the list to the equipped row.
        UpdateItemOnCharacter(itemIndexInItemDatabase);
        scrollerScript.SetListContainerPos(itemIndexInItemDatabase, true);
    }

    // Equip item to character data
    // Called by the scrollerScript callback
    public void UpdateItemOnCharacter(int index)
    {
        // Negative indices and empty lists are ignored.
        if (index < 0)
        {
            return;
        }
        if (itemList.Count == 0)
        {
            return;
        }

        ItemDatabase.IItemData itemData = itemList[index];
        // Starting from a clone of the snapshot means that moving from item A to item B drops A's
        // preview instead of layering B over it.
        displayCharacterPartData = originalCharacterPartData.Clone();
        itemData.EquipItem(displayCharacterPartData, DataManager.Instance.CharacterDisplay);
        displayCharacterPartController.UpdateAllParts(displayCharacterPartData);
        UpdateButtons();
    }

    /// <summary>
    /// Reads itemList with refListObjects' index, so both lists need the same length and order.
    /// Owned items show the equip button, selected when equipped. Unowned items show the purchase
    /// button, which is disabled when cash is below the price, e.g. 100 cash against a price of
    /// 150.
    /// </summary>
    void UpdateButtons()
    {
        for (int i = 0; i < refListObjects.Count; i++)
        {
            // For item purchase state
            // either equip, purchase or unequip
            ItemDatabase.IItemData itemData = itemList[i];
            ItemDatabase.ItemSaveData iItemSaveData = DataManager.Instance.FindPurchasedItem(DataManager.Instance.itemsPurchasedData, DataManager.Instance.CurrentSelectedCategory.categoryID, itemData.GetItemID());

            Transform equipBtn = refListObjects[i].transform.FindChild("EquipBarBtn");
            Transform purchaseBtn = refListObjects[i].transform.FindChild("PurchaseBtn");

            if(iItemSaveData != null)
            {
                equipBtn.gameObject.SetActive(true);
                purchaseBtn.gameObject.SetActive(false);
                if (iItemSaveData.isEquipped)
                {
                    equipBtn.GetComponent<ButtonEvent>().SelectButton();
                }
                else
                {
                    equipBtn.GetComponent<ButtonEvent>().DeselectButton();
                }
            }
            else
            {
                equipBtn.gameObject.SetActive(false);
                purchaseBtn.gameObject.SetActive(true);
                if(DataManager.Instance.GetPlayerCash() >= itemData.GetItemPrice())
                {
                    purchaseBtn.GetComponent<ButtonEvent>().DeselectButton();
                }
                else
                {
                    purchaseBtn.GetComponent<ButtonEvent>().DisableButton();
                }
            }
        }
    }

    /// <summary>
    /// Each call turns the avatar 10 degrees about Y; right uses -10 and left +10.
    /// </summary>
    public void RotateRight()
    {
        characterCustomizeScript.GetAvatarGameObject().transform.Rotate(new Vector3(0, -10, 0));
    }

    public void RotateLeft()
    {
        characterCustomizeScript.GetAvatarGameObject().transform.Rotate(new Vector3(0, 10, 0));
    }

    /// <summary>
    /// param has the form 'cost-index', e.g. '250-3' gives clothCost 250 and item 3. That item is
    /// previewed and scrolled to before the prompt opens.
    /// </summary>
    public void SelectToPurchase(string param)
    {
        string[] splitResult = param.Split('-');
        clothCost = int.Parse(splitResult[0]); 
        itemIndexInItemDatabase = int.Parse(splitResult[1]);

        UpdateItemOnCharacter(itemIndexInItemDatabase);
        scrollerScript.SetListContainerPos(itemIndexInItemDatabase, true);

        ShowMessageBox("UNLOCK THIS ITEM WITH J$000?");
    }

    public void ShowMessageBox(string message)
    {
        ShowFrame(true);

        message = TranslateManager.Instance.TranslateSelectedTextOnly(message, 1);
        // '000' is replaced only after translation, so the placeholder in the translated text
        // becomes the price, e.g. J$250.
        message = message.Replace("000", clothCost.ToString());
        // Wrapped at width 20 before it is shown.
        messageFont01.text = DataManager.Instance.SetStringIntoSeveralLine(message, 20);
        messageFont01.Commit();
        TranslateManager.Instance.ChangeBitMapFont(messageFont01);
    }

    /// <summary>
    /// Text inside the menu is translated only when the menu is shown.
    /// </summary>
    public void ShowFrame(bool isShown)
    {
        messageMenu.SetActive(isShown);
        if (isShown)
        {
            TranslateManager.Instance.TranslateTextInObject(messageMenu);
        }
    }

    public void SelectCancel()
    {
        ShowFrame(false);
    }

    /// <summary>
    /// The description text is set on every call, but it is only shown for category index 5.
    /// </summary>
    void AddDescription(int categoryIndex)
    {
        string description = "Action Pack: 5 extra actions\nfor this character.";

        displayTextDescription.text = TranslateManager.Instance.TranslateSelectedTextOnly(description, 1);
        TranslateManager.Instance.ChangeBitMapFont(displayTextDescription);

        if (categoryIndex == 5) // Only item category has action will show description
        {
            wardrobeDescription.SetActive(true);
            // Parented into the scroller's list container so it moves with the items; otherwise it
            // goes back beside the scroller.
            wardrobeDescription.transform.parent = scrollerScript.GetScrollerListContainer().transform;
        }
        else
        {
            wardrobeDescription.SetActive(false);
            wardrobeDescription.transform.parent = scrollerScript.transform.parent;
        }
        // Local position is reset after reparenting so it lands at the same spot under either
        // parent.
        wardrobeDescription.transform.localPosition = new Vector3(0, 128, 10);

        // Refreshes the scroller mask's clip list after the reparent.
        scrollerScript.masking.UpdateClipList();
    }
}
