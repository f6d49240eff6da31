/*
 * Shows characters as a horizontal row of icons cloned from charObject, maxDisplayCategory per
 * page, with a marker over the selected one. Initialize must be called first: it loads the
 * filtered name list and the unlocked and purchasable ID lists, then builds the icons. A selection
 * made by button, by scroller or by type goes through IndicatorSelectImage. That method stores the
 * character ID in DataManager.CharacterDisplay, clears a "new" label, reports wardrobe
 * availability through OnCharacterCallBack and moves the marker. NextGroup and PrevGroup change
 * the first shown index, and RefreshList shows that page.
 */
using UnityEngine;
using System.Collections.Generic;    
using System;

public class SelectCharacter : MonoBehaviour {

	public GameObject selectObject;
	public GameObject nextButton;
	public GameObject prevButton;
	public ScrollSystem characterScroller;
	public exAtlas characterListAtlas;
	public GameObject charObject;
	public int maxDisplayCategory = 4;

	List<string> characterList;
	List<int> unlockedCharacterIDList;
	List<int> purchasebleCharacterIDList;
	string selectedObjectName;
	CharacterDatabase.CharacterType selectedCharacterType;
	public Action<string, bool> OnCharacterCallBack;

	//Internal Use
	int displayCount;
	int displayImage;
	int CharacterIndex;
	GameObject characterListContainer;
	List<GameObject> characterSelectionList = new List<GameObject>();

	public void Initialize ()
	{
		List<int> filteredCharacters = DataManager.Instance.GetFilteredCharacterIdList();

		characterList = CharacterDatabase.Instance.GetCharacterStringList(true, filteredCharacters);
		unlockedCharacterIDList = DataManager.Instance.GetCurrentUnlockedCharacterIDList();
		purchasebleCharacterIDList = DataManager.Instance.GetCurrentPurchasebleCharacterIDList();
		CreateCharacterCategory();
	}

	public void SelectedWithScroller (bool purchaseAction, string selectedName)
	{
		selectedObjectName = selectedName;
		// FindItemIndex compares against selectedObjectName, so the name must be stored before
		// this search.
		int indexNum = characterList.FindIndex(FindItemIndex);

		// Start of the page holding the item: index 6 with 4 per page gives 4.
		displayImage = (indexNum / maxDisplayCategory) * maxDisplayCategory;

		if(purchaseAction)
		{
			//Change List Image
			int index = characterListAtlas.GetIndexByName(DataManager.Instance.GetAvatarIconString(selectedName));
			exSprite targetSprite = characterSelectionList[indexNum].transform.FindChild("CharacterImage").GetComponent<exSprite>();
			// A purchased character loses the grey tint given to purchasable icons.
			targetSprite.color = new Color(1f, 1f, 1f, 1f);
            targetSprite.SetSprite(characterListAtlas, index);
		}

		IndicatorSelectImage(indexNum);
		// RefreshList selects CharacterIndex again, now equal to indexNum, after showing the page.
		RefreshList();
	}

	public void SelectedCharacter(string selectedIndex)
	{
		// The parameter is the icon's list index, set on its ButtonEvent at creation; the scroller
		// is told to match.
		int index = int.Parse(selectedIndex);
		IndicatorSelectImage(index);
        characterScroller.CallToChangeSelection(index);
	}

	void IndicatorSelectImage (int index)
	{
		DataManager.Instance.CharacterDisplay =
			CharacterDatabase.Instance.GetCharacterData(DataManager.Instance.GetCharacterType(characterList[index])).GetCharacterID();
		selectedCharacterType = DataManager.Instance.GetCharacterType(characterList[index]);
		
		CharacterIndex = index;
		Transform TargetAimEffect = characterListContainer.transform.FindChild("Character" + index.ToString());
		exSprite IndicatorImage = characterSelectionList[index].transform.FindChild("IndicatorImage").GetComponent<exSprite>();
		exSprite CharacterImage = characterSelectionList[index].transform.FindChild("CharacterImage").GetComponent<exSprite>();

		//New
		if (IndicatorImage.enabled && !purchasebleCharacterIDList.Contains(DataManager.Instance.CharacterDisplay)) //will set to false when the first time player purchase
		{
            Debug.Log("ALL");
			CharacterImage.color = Color.white;
            CharacterImage.Commit();
            IndicatorImage.enabled = false;

            if (PlayerPrefs.GetInt("UnlockCharacterKey") == DataManager.Instance.CharacterDisplay)
                PlayerPrefs.DeleteKey("UnlockCharacterKey");
		}

		if (OnCharacterCallBack != null)
		{
			bool isUnlocked = unlockedCharacterIDList.Contains(DataManager.Instance.CharacterDisplay);

			//if costumes not able to buy
			if (isUnlocked && !CharacterDatabase.Instance.GetCharacterData(selectedCharacterType).isAbleToBuyCostumes)
				isUnlocked = false;

			OnCharacterCallBack("wardrobe", isUnlocked);
		}

		// The marker goes 10 units toward negative z from the icon, and is hidden when the icon is
		// off the current page.
		if (TargetAimEffect.gameObject.activeSelf)
        {
			selectObject.SetActive(true);
            selectObject.transform.position = TargetAimEffect.position + Vector3.back * 10.0f;
        }
        else
        {
			selectObject.SetActive(false);
        }
	}

	void CreateCharacterCategory ()
	{
		// Parent Gameobject
		characterListContainer = new GameObject();
		characterListContainer.name = "CharacterListContainer";
		// The container is a sibling of the template, so the clones share its parent.
		characterListContainer.transform.parent = charObject.transform.parent;
		characterListContainer.transform.localPosition = Vector3.zero;
		characterListContainer.transform.localScale = Vector3.one;

		//Translate TranslateManager
        TranslateManager.Instance.TranslateImageInObject(this.gameObject, "Shop Character Selection");
		
		for(int i = 0; i < characterList.Count; i++)
		{
			string characterTypeName = characterList[i];
			int characterListIndex = characterListAtlas.GetIndexByName(DataManager.Instance.GetAvatarIconString(characterTypeName));
			int characterID = CharacterDatabase.Instance.GetCharacterData(DataManager.Instance.GetCharacterType(characterTypeName)).GetCharacterID();

			GameObject obj = (GameObject)Instantiate(charObject);
			obj.name = "Character" + i.ToString();
			obj.transform.parent = characterListContainer.transform;
            // Icons are 102 units apart from x = -359, so icon 4 sits at 49.
            obj.transform.localPosition = new Vector3(-359 + 102*i, 18.0f,  -5f);
			obj.transform.localScale = Vector3.one;
			// The button parameter is the list index that SelectedCharacter parses.
			obj.GetComponent<ButtonEvent>().methodParameter = i.ToString();

			exSprite indicatorImage = obj.transform.FindChild("IndicatorImage").GetComponent<exSprite>().GetComponent<exSprite>();
			exSprite characterImage = obj.transform.FindChild("CharacterImage").GetComponent<exSprite>().GetComponent<exSprite>();

			indicatorImage.gameObject.SetActive(false);
			if(unlockedCharacterIDList.Contains(characterID))
			{
				characterImage.SetSprite(characterListAtlas, characterListIndex);

				//For showing new
				if (PlayerPrefs.HasKey("UnlockCharacterKey"))
				{
					if (PlayerPrefs.GetInt("UnlockCharacterKey") == characterID)
					{
						indicatorImage.gameObject.SetActive(true);

						string translation = string.Empty;
						if (TranslateManager.Instance)
						{
							translation = TranslateManager.Instance.ConvertToShortName(TranslateManager.Instance.translate);
						}
						indicatorImage.SetSprite(indicatorImage.atlas, indicatorImage.atlas.GetIndexByName("js_new_label" + translation));
					}
				}
			}

			// Purchasable characters are drawn at half brightness with the indicator shown.
			if(purchasebleCharacterIDList.Contains(characterID))
			{
				characterImage.SetSprite(characterListAtlas, characterListIndex);
				characterImage.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				indicatorImage.gameObject.SetActive(true);
			}

			indicatorImage.Commit();
			characterImage.Commit();

			characterSelectionList.Add(obj);
		}

		// The paging buttons and RefreshList are used only when the list overflows one page, and
		// RefreshList then also selects index 0; otherwise all icons stay visible and nothing is
		// selected here.
		if(characterList.Count > maxDisplayCategory)
		{
			nextButton.SetActive(true);
			prevButton.SetActive(true);
			RefreshList();
		}
		else
		{
			nextButton.SetActive(false);
			prevButton.SetActive(false);
		}
		// The template is hidden after cloning.
		charObject.SetActive(false);
	}

	void RefreshList()
	{
		displayCount = 0;

		for(int i = 0; i < characterSelectionList.Count; i++)
		{
			characterSelectionList[i].SetActive(false);
			// Only icons from displayImage onward stay active, at most maxDisplayCategory of them.
			if(displayImage <= i && maxDisplayCategory > displayCount)
			{ 
				characterSelectionList[i].SetActive(true);
				displayCount++;
			}
		}

		// Shifts the container so the page's first icon lands where icon 0 would: displayImage 4
		// gives x = -408, which puts icon 4 back at -359.
		characterListContainer.transform.localPosition = new Vector3(-102*displayImage, 0.0f, 0.0f);
		IndicatorSelectImage(CharacterIndex);
	}
	
	public void NextGroup()
	{
		displayImage += maxDisplayCategory;

		// Past the end, wraps to the first page.
		if(displayImage >= characterSelectionList.Count)
			displayImage = 0;

		RefreshList();
	}

	public void PrevGroup()
	{
		displayImage -= maxDisplayCategory;

		if(displayImage < 0)
			displayImage = ((characterSelectionList.Count - 1) / maxDisplayCategory) * maxDisplayCategory;

		RefreshList();
	}

	bool FindItemIndex (string type)
	{
		if(type == selectedObjectName)
		{
			return true;
		}
		return false;
	}
	
	public void SelectCharacterByCharacterType(CharacterDatabase.CharacterType characterType)
	{
		// Falls back to the first icon when the type is not in the list.
		int tempIndex = 0;
		for(int i = 0; i < characterList.Count; i ++)
        {
			if(characterList[i] == characterType.ToString())
			{
				tempIndex = i;
				break;
			}
        }
		
		SelectedCharacter(tempIndex.ToString());
		
	}
	
	public CharacterDatabase.CharacterType GetSelectedCharacterType()
	{
		return selectedCharacterType;
	}

    public int GetCharacterIndexInListById(int characterId)
    {
        string characterType = CharacterDatabase.Instance.GetCharacterDataByID(characterId).characterType.ToString();

        int index = 0;
        foreach(string s in characterList)
        {
            if (s == characterType)
            {
                return index;
            }
            index++;
        }

        // -1 when the character is not in the list.
        return -1;
    }
}
