/*
 * Builds a vertically scrolling list of rows cloned from the scrollBarMenu template and drives it
 * from mouse drags. Each ObjectList overload destroys any previous container and calls the
 * matching Initialize overload. Initialize clones one row per entry into listOfObject, then sets
 * up that row's ButtonEvent children through SetObjBtn. ObjectList then snaps the view to the
 * stored scrollerIndex. RunScrolling turns vertical pointer travel into whole-item steps, updates
 * scrollerIndex, notifies OnUpdateCallbackFunctions and tweens the container through
 * SetListContainerPos, while RunFriction keeps stepping after release and nextItemSwitch allows
 * one step per tween until ScrollerTransitionComplete clears it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

//  Notes:
//  This script is used to manage all UILists in the game.
//  All UILists here contain at maximum 5 on screen (so all of them will need maskings)
//  Structurally, the script is divided into three main data types:
//  - Adding data into the UIList
//  - Retrieving data from the UIList
//  - Functions related in transforming the UIList (scrolling, for example)

public class ScrollerScript : MonoBehaviour, IObjectList<ItemDatabase.IItemData>, IObjectList<DataManager.StadiumInfo>, IObjectList<DataManager.CourtInfo>,
	IObjectList<ItemDatabase.JsPlusItemData>, IObjectList<AchievementDataList.AchievementData>
{
	//Gameplay data must be stored first before call this class

    //UIList specific variables
    public exSprite scrollBarMenu;
    public exSprite scrollBox;
    public exSprite scrollBtn;
    /// <summary>
    /// Vertical space added below each row's height; the row pitch used for placing and scrolling
    /// is scrollBarMenu.height + gap.
    /// </summary>
    public float gap = 100f;
    /// <summary>
    /// Parent of the list container; its clip list is refreshed after rows are created so the new
    /// rows are masked.
    /// </summary>
    public exSoftClip masking;
    public Camera UICamera;
    /// <summary>
    /// The list container is placed relative to this object's world position, offset upward by one
    /// row pitch per page.
    /// </summary>
    public GameObject selectedBox;
    /// <summary>
    /// When set, the container is lowered by 47 units once the top row reaches the last page.
    /// </summary>
    public bool needToAdjustMaxPosition = false;

    //Internal Values --> General
    GameObject listContainer;
    List<GameObject> listOfObject = new List<GameObject>();
    float move;
    Vector3 mousePos, prevMousePos;
    exAtlas atlas;
    /// <summary>
    /// Top visible row; while dragging it is kept between 0 and Count - itemAmountPerPage.
    /// </summary>
    int scrollerIndex; //Basically notes which item is selected
    float itemDistance;
	/// <summary>
	/// Pointer travel in screen pixels that counts as one item step, scaled in Awake.
	/// </summary>
	float scrollDistancePerItem;
	/// <summary>
	/// The list scrolls and shows its scroll button only when it holds more rows than this.
	/// </summary>
	public int minimumScrollingIndex = 1;
	/// <summary>
	/// Called with the new scrollerIndex after every drag step.
	/// </summary>
	public Action<int> OnUpdateCallbackFunctions;

    //Values used when on scrolling screen
    bool nextItemSwitch = false;
    float scrollingDistance = 0f;
    /// <summary>
    /// 1 for upward pointer travel, -1 for downward, 0 when idle.
    /// </summary>
    int scrollingDirection = 0;
	/// <summary>
	/// Screen y that applied steps have consumed up to; the gap between it and prevMousePos.y is
	/// what remains to be turned into steps.
	/// </summary>
	float lastScrollPosY = 0;
	/// <summary>
	/// Steps taken by the last drag step; the next press carries it into extraMovingAmount so
	/// repeated flicks move further.
	/// </summary>
	int lastMovingAmount = 0;
	/// <summary>
	/// Added to every step count until the scrolling data is reset.
	/// </summary>
	int extraMovingAmount = 0;
	public int scrollAmount = 1;
	public float scrollingDistancePerItem = 50f;
	/// <summary>
	/// Rows visible at once; it limits the highest top index and marks where the last page begins.
	/// </summary>
	public int itemAmountPerPage = 5;

    void Awake()
    {
        // Row pitch in the list's units.
        itemDistance = this.scrollBarMenu.height + gap;
        // Scales the per-item drag distance from the reference height to the actual screen: on a
        // screen twice the reference height, 50 becomes 100 pixels.
        scrollDistancePerItem = scrollingDistancePerItem / ResolutionSolver.STANDARD_SCREEN_HEIGHT * Screen.height;
    }

    //****************************************************************
    //SCROLLBAR CORE FUNCTIONS - BEGIN
    //****************************************************************

    void InitListContainer()
    {
        // Clears any step lock left from a previous list so dragging works at once.
        nextItemSwitch = false;
        listContainer = new GameObject();
        listContainer.name = "ListContainer";
        // Parenting under the masking object lets its clip list take in the rows.
        listContainer.transform.parent = masking.transform;
        listContainer.transform.localScale = Vector3.one;
        // Takes the masking object's layer so the rows render with it.
        listContainer.layer = listContainer.transform.parent.gameObject.layer;
    }

    /// <summary>
    /// Rows are created in a first pass and buttons set in a second because SetObjBtn looks rows up
    /// by position in listOfObject; positions match i only when the list was empty beforehand, as
    /// ObjectList ensures.
    /// </summary>
    public void Initialize(List<ItemDatabase.IItemData> objList)
    {
        InitListContainer();

        //Create Informational User Interface
        for (int i = 0; i < objList.Count; i++)
            CreateItem(i, objList[i].GetItemPreviewAtlasName(), objList[i].GetItemPreviewTextureName(), true, false);

        //Create Button Response User Interface
        for (int i = 0; i < objList.Count; i++)
        {
            string itemPriceString = "J$ " + objList[i].GetItemPrice().ToString();
            string selectText = TranslateManager.Instance.TranslateSelectedTextOnly("SELECT");
            string selectedText = TranslateManager.Instance.TranslateSelectedTextOnly("SELECTED");
            // The purchase button carries "price-index", e.g. "300-2" for the third item, and
            // shows the price in both states it sets; no method name is given, so the prefab's
            // stays.
            SetObjBtn("PurchaseBtn", i, itemPriceString, itemPriceString, null, null, null, null, objList[i].GetItemPrice().ToString() + "-" + i.ToString(), true);
            // The equip button is built hidden, with the plain row index as parameter.
            SetObjBtn("EquipBarBtn", i, selectText, selectText, selectText, selectedText, selectedText, null, i.ToString(), false);
        }

        //Set Masking
        if (masking != null)
            masking.UpdateClipList();
    }

    public void Initialize(List<DataManager.StadiumInfo> objList)
    {
        InitListContainer();

        // Hidden stadiums get no row, so visibleIndex keeps rows contiguous: with visibility
        // [true, false, true], rows 0 and 1 are built, the second for the third stadium.
        int visibleIndex = 0;

        //Create Informational User Interface
        for (int i = 0; i < objList.Count; i++)
        {
            if (objList[i].isVisible)
            {
                CreateItem(visibleIndex, null, null, false, true);
                visibleIndex++;
            }
        }

        //Create Button Response User Interface
        visibleIndex = 0;
        for (int i = 0; i < objList.Count; i++)
        {
            if (objList[i].isVisible)
            {
                string itemPriceString = "J$ " + objList[i].price.ToString();
                string selectText = TranslateManager.Instance.TranslateSelectedTextOnly("SELECT");
                string selectedText = TranslateManager.Instance.TranslateSelectedTextOnly("SELECTED");
                // The parameter pairs the row index with the stadium ID so the handler can recover
                // both after filtering.
                SetObjBtn("PurchaseBtn", visibleIndex, itemPriceString, itemPriceString, null, null, null, "SelectToPurchaseStadium", visibleIndex.ToString() + "-" + objList[i].ID.ToString(), true);
                SetObjBtn("EquipBarBtn", visibleIndex, selectText, selectText, selectText, selectedText, selectedText, null, visibleIndex.ToString(), false);
                visibleIndex++;
            }
        }

        //Set Masking
        if (masking != null)
            masking.UpdateClipList();
    }

    public void Initialize(List<DataManager.CourtInfo> objList)
    {
        InitListContainer();

        //Create Informational User Interface
        for (int i = 0; i < objList.Count; i++)
            CreateItem(i, string.Empty, string.Empty, false, true);

        //Create Button Response User Interface
        for (int i = 0; i < objList.Count; i++)
        {
            string itemPriceString = "J$ " + objList[i].price.ToString();
            string selectText = TranslateManager.Instance.TranslateSelectedTextOnly("SELECT");
            string selectedText = TranslateManager.Instance.TranslateSelectedTextOnly("SELECTED");
            SetObjBtn("PurchaseBtn", i, itemPriceString, itemPriceString, null, null, null, "SelectToPurchaseCourt", i + "-" + objList[i].ID.ToString(), true); //set court + court index with court A as 0
            // Unlike the other lists, the equip parameter is the court ID, not the row index.
            SetObjBtn("EquipBarBtn", i, selectText, selectText, selectText, selectedText, selectedText, null, objList[i].ID.ToString(), false);
        }

        //Set Masking
        if(masking != null)
            masking.UpdateClipList();
    }

    public void Initialize(List<ItemDatabase.JsPlusItemData> objList)
    {
        InitListContainer();

        //Create Informational User Interface
        for (int i = 0; i < objList.Count; i++)
            CreateItem(i, scrollBarMenu.atlas.name, objList[i].GetItemPreviewTextureName(), true, true);

        //Create Button Response User Interface
        for (int i = 0; i < objList.Count; i++)
        {
            string itemPriceString = "J$ " + objList[i].GetItemPrice();
            string selectText = TranslateManager.Instance.TranslateSelectedTextOnly("SELECT");
            string selectedText = TranslateManager.Instance.TranslateSelectedTextOnly("SELECTED");
            SetObjBtn("PurchaseBtn", i, itemPriceString, itemPriceString, null, null, null, null, objList[i].GetItemPrice() + "-" + i.ToString(), true);
            // The equip parameter is one-based: the first row sends "1".
            SetObjBtn("EquipBarBtn", i, selectText, selectText, selectText, selectedText, selectedText, null, (i + 1).ToString(), false);
        }

        //Set Masking
        if (masking != null)
            masking.UpdateClipList();
    }

    /// <summary>
    /// Initializes the list.
    /// </summary>
	/// <param name="objList">Object list.</param>
	/// <param name="typeFormat">Type format --> Checked whether the format is case 1: Storage accessible or Case 2: List containing object that can be interacted.</param>
    public void Initialize(List<ItemDatabase.JsPlusCategoryData> objList, int typeFormat)
    {
        InitListContainer();

        // Format 0 lays entries out as a two-column grid of category tiles with no buttons; any
        // other value builds normal rows with an equip button.
        if (typeFormat == 0)
        {
            //Create Informational User Interface
            for (int i = 0; i < objList.Count; i++)
                CreateStorage(i, objList[i].categoryName, objList[i].categoryTextureNameDeselect);
            // Zeroes only the local x, taking y and z from the container's world position.
            listContainer.transform.localPosition = new Vector3(0, listContainer.transform.position.y, listContainer.transform.position.z);
        }
        else
        {
            //Create Informational User Interface
            for (int i = 0; i < objList.Count; i++)
                CreateItem(i, scrollBarMenu.atlas.name, objList[i].categoryTextureNameSelect, true, true);
            
			//Create Button Response User Interface
            for (int i = 0; i < objList.Count; i++)
            {
                string label = TranslateManager.Instance.TranslateSelectedTextOnly("EQUIP");
                string equippedLabel = TranslateManager.Instance.TranslateSelectedTextOnly("EQUIPED");
                // The parameter is "JSItemID-index", with the ID looked up by row position in
                // ItemDatabase.
                SetObjBtn("EquipBarBtn", i, label, label, label, equippedLabel, equippedLabel, null, ItemDatabase.Instance.GetJSItemID(i) + "-" + i.ToString(), true);
            }
        }

        //Set Masking
        if (masking != null)
            masking.UpdateClipList();
    }

    public void Initialize(List<AchievementDataList.AchievementData> objList)
    {
        InitListContainer();

        //Create Informational User Interface
        for (int i = 0; i < objList.Count; i++)
        {
            // Even rows keep the template background and odd rows clear it, giving alternating
            // stripes.
            if (i % 2 == 0)
                CreateItem(i, string.Empty, string.Empty, false, true, true);
            else
                CreateItem(i, string.Empty, string.Empty, false, true, false);
        }

        //Create Button Response User Interface
        for (int i = 0; i < objList.Count; i++)
        {
            string prizeText = "J$" + AchievementManager.Instance.MedalPrize(objList[i].medal);
            string claimedText = TranslateManager.Instance.TranslateSelectedTextOnly("Claimed");
            // The reward button shows the medal prize normally and the claimed label when disabled
            // or selected; it is keyed by achievement ID and starts hidden.
            SetObjBtn("reward", i, prizeText, prizeText, claimedText, claimedText, claimedText, null, objList[i].achievementID, false);
        }

        //Set Masking
        if (masking != null)
            masking.UpdateClipList();
    }

    /// <summary>
    /// Shorthand that keeps the row background.
    /// </summary>
    void CreateItem(int index, string atlasName, string textureName, bool showImage, bool showText)
    {
        CreateItem(index, atlasName, textureName, showImage, showText, true);
    }

    void CreateItem(int index, string atlasName, string textureName, bool showImage, bool showText, bool showBg)
    {
        // The template is enabled only while cloning so the clone starts active, and it is
        // disabled again at the end so the template itself never shows.
        scrollBarMenu.gameObject.SetActive(true);

        //Translate TranslateManager
        TranslateManager.Instance.TranslateTextInObject(scrollBarMenu.gameObject);

        GameObject obj = (GameObject)Instantiate(scrollBarMenu.gameObject);

        obj.name = index.ToString();
        // Rows step down by one pitch per index: with height 60 and gap 100, row 2 is assigned y =
        // -320.
        obj.transform.localPosition = new Vector3(0.0f, -(scrollBarMenu.height + gap) * index, 10.0f);
        obj.transform.parent = listContainer.transform;
        obj.transform.localScale = Vector3.one;

        if (!showBg)
        {
            // Clearing the root sprite removes the background but keeps the children.
            obj.GetComponent<exSprite>().Clear();
        }

        if (showImage)
        {
            Transform showImageObj = obj.transform.FindChild("ScrollBarImage");

            // The atlas is loaded from Resources/Atlas by name on every call and kept in the
            // shared atlas field.
            atlas = Resources.Load("Atlas/" + atlasName, typeof(exAtlas)) as exAtlas;

            if (showImageObj != null)
            {
                exSprite targetSprite = showImageObj.GetComponent<exSprite>();

                targetSprite.SetSprite(atlas, atlas.GetIndexByName(textureName), false);
                Debug.Log("obj sprite ====> " + textureName);
                targetSprite.Commit();
            }
        }

        if (showText)
        {
            Transform showTextObj = obj.transform.FindChild("ScrollBarFont");

            if (showTextObj != null)
            {
                exSpriteFont targetFont = showTextObj.GetComponent<exSpriteFont>();
                // The text is blanked here; callers fill it later through SetTextIntoList.
                targetFont.text = string.Empty;
            }
        }

        // The children are shown or hidden to match the flags even when their contents were not
        // set.
        SetViewImage(obj, showText, "ScrollBarFont");
        SetViewImage(obj, showImage, "ScrollBarImage");

        scrollBarMenu.gameObject.SetActive(false);

        // Rows are appended, so a row's position in listOfObject equals its index only if the list
        // started empty.
        listOfObject.Add(obj);
    }

    /// <summary>
    /// Places category tiles in two columns from y = 170: even indexes go at x = -95 and odd ones
    /// at x = 65, with the grid row being index / 2 in integer division, so index 3 lands in the
    /// right column of the second row.
    /// </summary>
    void CreateStorage(int index, string name, string textureName)
    {
        int currentPosX = index % 2;
        // The tile texture is the deselect texture name with "_category" removed, looked up in the
        // template's atlas.
        string newTexture = textureName.Replace("_category", string.Empty);

        scrollBarMenu.gameObject.SetActive(true);

        GameObject obj = (GameObject)Instantiate(scrollBarMenu.gameObject);

        obj.name = name;

        if (currentPosX == 0)
            obj.transform.localPosition = new Vector3(-95.0f, 170.0f - (scrollBarMenu.height + gap) * (index / 2), 10.0f);
        else
            obj.transform.localPosition = new Vector3(65.0f, 170.0f - (scrollBarMenu.height + gap) * ((index - 1) / 2), 10.0f);
            
        obj.transform.parent = listContainer.transform;
        obj.transform.localScale = Vector3.one;

        exSprite changeTexture = obj.GetComponent<exSprite>();
        changeTexture.SetSprite(scrollBarMenu.atlas, scrollBarMenu.atlas.GetIndexByName(newTexture), false);
        changeTexture.Commit();

        scrollBarMenu.gameObject.SetActive(false);

        listOfObject.Add(obj);
    }

    // searchObj --> Button name
    // index --> Where the button wanted to be assigned to (Loop through all available items in the whole list)
    // SetObjBtn arguments:
    // < Text release, Text Click, Text Disabled, Field Selection on Release, Text Selected (on mouse press), Function to be called onclick, parameters that can be added into the function selection,  >
    public void SetObjBtn(string searchObj, int index, string textRelease, string textClick, string textDisable, string textSelected, string textSelectedClick, string callFunction, string callFunctionParameter, bool showButton)
    {
        // Finds the named child of the row at index; only non-null text and call arguments
        // overwrite the ButtonEvent's values, so null keeps what the prefab already holds.
        GameObject obj = listOfObject[index].transform.FindChild(searchObj).gameObject;
        ButtonEvent buttonEvent = obj.GetComponent<ButtonEvent>();

        if (buttonEvent != null)
        {
            if (textRelease != null)
                buttonEvent.displayTextUp = textRelease;
            if (textClick != null)
                buttonEvent.displayTextDown = textClick;
            if (textDisable != null)
                buttonEvent.displayTextDisabled = textDisable;
            if (textSelected != null)
                buttonEvent.displayTextSelected = textSelected;
            if (textSelectedClick != null)
                buttonEvent.displayTextSelectedDown = textSelectedClick;
            if (callFunction != null)
                buttonEvent.methodName = callFunction;
            if (callFunctionParameter != null)
                buttonEvent.methodParameter = callFunctionParameter;

            // Reset is called after assigning so the new texts take effect.
            buttonEvent.Reset();
        }

        obj.SetActive(showButton);
        
        // Visible buttons start in the deselected state.
        if(showButton)
            buttonEvent.DeselectButton();
    }

    public List<GameObject> GetObjectList()
    {
        return listOfObject;
    }

    public int GetListScrollerIndex()
    {
        return scrollerIndex;
    }

    public void SetMaskingList()
    {
        if (masking != null)
        {
            // Matches the masking object's scale to its parent's before refreshing the clip list.
            Transform parent = this.masking.transform.parent;

            if (parent != null)
                this.masking.transform.localScale = parent.localScale;
            
            masking.UpdateClipList();
        }
    }

    public void SetViewImage(GameObject obj, bool show, string objectName)
    {
        Transform trans = obj.transform.FindChild(objectName);

        if (trans != null)
        {
            trans.gameObject.SetActive(show);
        }
    }

    public void SetTextureIntoList(int index, string atlasName, string textureName, string objectName)
    {
        // Replaces the sprite on the named child of a row; the atlas is reloaded from Resources on
        // every call.
        atlas = Resources.Load("Atlas/" + atlasName, typeof(exAtlas)) as exAtlas;

        exSprite targetSprite = listOfObject[index].transform.FindChild(objectName).GetComponent<exSprite>();

        targetSprite.SetSprite(atlas, atlas.GetIndexByName(textureName), false);
        targetSprite.Commit();
    }

    public void SetTextIntoList(string objName, int index, bool newline, int newLineIndex)
    {
        exSpriteFont targetFont = listOfObject[index].transform.FindChild("ScrollBarFont").GetComponent<exSpriteFont>();
        // Switches the row's bitmap font to the current language before the text is assigned.
        TranslateManager.Instance.ChangeBitMapFont(targetFont);

        string setString = string.Empty;

        // When newline is set, DataManager splits the string at newLineIndex into several lines.
        if (newline)
            setString = DataManager.Instance.SetStringIntoSeveralLine(objName, newLineIndex);
        else
            setString = objName;

        targetFont.text = setString;
    }

    public void SetListContainerPos(int page, bool hasTransitionEffect = false)
    {
        // Clamps to the last row index; with an empty list this gives -1.
        page = Mathf.Min(page, listOfObject.Count - 1);
        scrollBtn.gameObject.SetActive(true);

        if (listOfObject.Count > minimumScrollingIndex)
        {
			// The container moves up by one row pitch per page from selectedBox so row page sits
			// at the top.
			Vector3 containerDestinationPos =
				selectedBox.transform.position + new Vector3(-2.0f, (scrollBarMenu.height + gap) * page, 0.0f);
            // The button travels from the top of scrollBox (maximumY) down to limitY, which lies
            // the box height minus the button height below it.
            float limitY = scrollBox.transform.position.y - (scrollBox.height - scrollBtn.height);
            float maximumY = scrollBox.transform.position.y;
            // Track length per row: a 300-high box with a 50-high button and 11 rows gives 250 /
            // 10 = 25, so page 4 puts the button 100 below the top.
            float totalHeight = (maximumY - limitY) / (listOfObject.Count - 1);
			Vector3 scrollBtnNewPos = new Vector3(scrollBtn.transform.position.x, maximumY - totalHeight * page, scrollBtn.transform.position.z);

            // Once the top row is within the last page, the button is pinned to the bottom of the
            // track.
            if (page >= (listOfObject.Count - itemAmountPerPage))
            {
                scrollBtnNewPos = new Vector3(scrollBtn.transform.position.x, limitY, scrollBtn.transform.position.z);

                if (needToAdjustMaxPosition)
                    containerDestinationPos -= Vector3.up * 47.0f;
            }

            if (hasTransitionEffect)
            {
                // The container's tween calls ScrollerTransitionComplete when done, which releases
                // the step lock; the instant branch leaves the lock as it is.
                iTween.MoveTo(listContainer.gameObject, iTween.Hash("position", containerDestinationPos, "time", 0.2f, "oncomplete", "ScrollerTransitionComplete", "oncompletetarget", this.gameObject));
                iTween.MoveTo(scrollBtn.gameObject, iTween.Hash("position", scrollBtnNewPos, "time", 0.2f));
            }
            else
            {
                listContainer.transform.position = containerDestinationPos;
                scrollBtn.transform.position = scrollBtnNewPos;
            }

            // scrollerIndex changes only in this branch.
            scrollerIndex = page;
        }
        else
        {
            // At or below minimumScrollingIndex rows, the list sits at selectedBox and the scroll
            // button is hidden.
            listContainer.transform.position = selectedBox.transform.position;
            scrollBtn.gameObject.SetActive(false);
        }
    }

    //****************************************************************
    //SCROLLBAR CORE FUNCTIONS - END
    //****************************************************************

    //Call Back Function After Scroller Moved
    public void ScrollerTransitionComplete()
    {
        // Unlocks RunScrolling so the next item step can be taken once the tween ends.
        nextItemSwitch = false;
    }

    public void SetListScrollerIndex(int index)
    {
        this.scrollerIndex = index;
    }

    public GameObject GetScrollerListContainer()
    {
        return listContainer;
    }

    //****************************************************************
    //OBJECT LIST IMPLEMENTATION - BEGIN
    //****************************************************************

	public void ObjectList(List<ItemDatabase.IItemData> refList)
	{
        // Destroys the previous container with its rows and empties listOfObject before
        // rebuilding, then restores the view at the current scrollerIndex; Unity defers Destroy to
        // the end of the frame, so the old container is still present this frame.
        if (listContainer != null)
        {
            GameObject.Destroy(listContainer.gameObject);
            listOfObject.Clear();
        }

        Initialize(refList);
        SetListContainerPos(scrollerIndex, false);
    }
    
	public void ObjectList(List<DataManager.StadiumInfo> refList)
	{
        if (listContainer != null)
        {
            GameObject.Destroy(listContainer.gameObject);
            listOfObject.Clear();
        }

        Initialize(refList);
        SetListContainerPos(scrollerIndex, false);
    }

	public void ObjectList(List<DataManager.CourtInfo> refList)
	{
        if (listContainer != null)
        {
            GameObject.Destroy(listContainer.gameObject);
            listOfObject.Clear();
        }

        Initialize(refList);
        SetListContainerPos(scrollerIndex, false);
    }

	public void ObjectList(List<ItemDatabase.JsPlusItemData> refList)
	{
        if (listContainer != null)
        {
            GameObject.Destroy(listContainer.gameObject);
            listOfObject.Clear();
        }

        Initialize(refList);
        SetListContainerPos(scrollerIndex, false);
    }

	public void ObjectList(List<ItemDatabase.JsPlusCategoryData> refList, int typeFormat)
	{
        if (listContainer != null)
        {
            GameObject.Destroy(listContainer.gameObject);
            listOfObject.Clear();
        }

        Initialize(refList, typeFormat);
        SetListContainerPos(scrollerIndex, false);
    }

	public void ObjectList(List<AchievementDataList.AchievementData> refList)
	{
		if (listContainer != null)
		{
			GameObject.Destroy(listContainer.gameObject);
			listOfObject.Clear();
		}

		Initialize(refList);
		SetListContainerPos(scrollerIndex, false);
	}

    //****************************************************************
    //OBJECT LIST IMPLEMENTATION - END
    //****************************************************************

    // Keeps scrolling after the mouse is released
    IEnumerator RunFriction()
	{
		// Runs at least one step, then repeats each frame while the release position is one item
		// distance or more from lastScrollPosY; each applied step moves lastScrollPosY toward it,
		// and a reset at a list edge sets both to the current pointer, which ends the loop.
		do
		{
			RunScrolling();
			yield return null;
		} while (Mathf.Abs(prevMousePos.y - lastScrollPosY) >= scrollDistancePerItem);
	}

    void OnMouseDown()
    {
		// A new press stops any coasting and anchors both positions at the press point.
		StopCoroutine("RunFriction");
		prevMousePos = Input.mousePosition;
        lastScrollPosY = Input.mousePosition.y;

		// Steps from the previous gesture are carried over as extra steps, so repeated flicks
		// scroll further.
		if (lastMovingAmount > 0)
			extraMovingAmount = lastMovingAmount;

		lastMovingAmount = 0;
    }

    void OnMouseDrag()
    {
		StopCoroutine("RunFriction");

        float unifyDistanceBasedOnResolution = UnityEngine.Screen.height / ResolutionSolver.STANDARD_SCREEN_HEIGHT;

        // Only prevMousePos follows the pointer; lastScrollPosY stays as the anchor until steps
        // consume the distance.
        prevMousePos = Input.mousePosition;

		RunScrolling();
    }

	//****************************************************************
	//SCROLLING IMPLEMENTATION - BEGIN
	//****************************************************************

	void OnMouseUp()
	{
		prevMousePos = Input.mousePosition;
		// It is stopped first so only one coast runs; both calls use the string form, which
		// StopCoroutine needs to find it.
		StopCoroutine("RunFriction");
		StartCoroutine("RunFriction");
    }

	void RunScrolling()
	{
		// Positive when the pointer has moved up on screen since the anchor, which increases
		// scrollerIndex.
		float scrollingDistance = prevMousePos.y - lastScrollPosY;

		if (scrollingDistance > 0f)
		{
			// The first movement in a new direction, including after being idle, only re-anchors
			// at the current pointer and takes no step.
			if (scrollingDirection == 0 || scrollingDirection == -1)
			{
				scrollingDirection = 1;
				ResetScrollingData();
				return;
			}
		}
		else if (scrollingDistance < 0)
		{
			if (scrollingDirection == 0 || scrollingDirection == 1)
			{
				scrollingDirection = -1;
				ResetScrollingData();
				return;
			}
		}
		else
			scrollingDirection = 0;
		
		float distance = Mathf.Abs(scrollingDistance);

		// Steps only after a full item distance and while no tween is in progress.
		if (distance >= scrollDistancePerItem && !nextItemSwitch)
		{
			// Example: item distance 50, travel 160 and no carried steps give 3, which is halved
			// and rounded up to 2; the anchor then advances 100, leaving 60 for later frames or
			// the coast.
			int movingAmount = Mathf.FloorToInt(distance / scrollDistancePerItem) + extraMovingAmount;

			// Reduce amount if scrolling amount is greater than 1
			if (movingAmount > 1)
				movingAmount = Mathf.CeilToInt(movingAmount * 0.5f);

			if (scrollingDirection == 1)
				scrollerIndex += movingAmount;
			else if (scrollingDirection == -1)
				scrollerIndex -= movingAmount;

			if (scrollingDirection == 1)
				lastScrollPosY += movingAmount * scrollDistancePerItem;
			else if (scrollingDirection == -1)
				lastScrollPosY -= movingAmount * scrollDistancePerItem;

			lastMovingAmount = movingAmount;

			// Clamps the top row to 0 .. max(0, Count - itemAmountPerPage); hitting either edge
			// resets the anchors and carried steps, which ends the coast.
			if (scrollerIndex < 0)
			{
				scrollerIndex = 0;
				ResetScrollingData();
			}
			else if (scrollerIndex > (listOfObject.Count - itemAmountPerPage))
			{
				scrollerIndex = Mathf.Max(0, listOfObject.Count - itemAmountPerPage);
				ResetScrollingData();
			}

			// Listeners receive the clamped index before the tween starts.
			if(OnUpdateCallbackFunctions != null)
				OnUpdateCallbackFunctions(scrollerIndex);
            
			SetListContainerPos(scrollerIndex, true);
			// Locks further steps until ScrollerTransitionComplete runs.
			nextItemSwitch = true;
		}
	} 

    void ResetScrollingData()
    {
		// Anchors both positions at the current pointer and drops carried steps.
		prevMousePos = Input.mousePosition;
		lastScrollPosY = Input.mousePosition.y;
		lastMovingAmount = 0;
		extraMovingAmount = 0;
    }

	//****************************************************************
	//SCROLLING IMPLEMENTATION - END
	//****************************************************************
}
