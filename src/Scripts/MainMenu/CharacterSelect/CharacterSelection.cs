/*
 * Runs a character-selection screen with a player scroller and an optional computer scroller, each
 * showing a character's stats, flag, stars and purchase button. Initialize finds the purchasing
 * script and subscribes UpdateInfo to cash changes. It then builds and tints the scrollers, sets
 * up the instruction text and the unlock popup. Scroller callbacks go to UpdatePlayerInfo and
 * UpdateComputerInfo, which record the selected IDs, fill the labels and refresh the confirm
 * button. A purchase runs SelectToPurchase, then ShowMessageBox, SelectConfirm, PurchaseCharacter
 * and ClosePurchaseMenu, and these share currentAction, currentParam and the two selected-ID
 * fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSelection : MonoBehaviour
{
	public exSpriteFont playerNameFontRef;
	public exSpriteFont playerAgeFontRef;
	public exSpriteFont playerHandednessFontRef;
	public exSpriteFont playerHeightFontRef;
	/// <summary>
	/// Value labels are kept apart from their caption labels: the locked branch blanks the captions
	/// and puts "????" in the values, while the unlocked branch passes the caption font into the
	/// height and weight string getters.
	/// </summary>
	public exSpriteFont playerHeightFontValueRef;
	public exSpriteFont playerWeightFontRef;
	public exSpriteFont playerWeightFontValueRef;
	public exSprite playerFlagSpriteRef;
	public StarListController playerStarList;
	
	public exSpriteFont computerNameFontRef;
	public exSpriteFont computerAgeFontRef;
	public exSpriteFont computerHandednessFontRef;
	public exSpriteFont computerHeightFontRef;
	public exSpriteFont computerWeightFontRef;
	public exSprite computerFlagSpriteRef;
	public StarListController computerStarList;
	
	public ScrollSystem playerScrollSystemRef;
	/// <summary>
	/// Resources path of the player scroller prefab, used only when playerScrollSystemRef is left
	/// unassigned.
	/// </summary>
	public string playerScrollSystemPath;
	/// <summary>
	/// Optional; when null, the computer side is never set up and UpdateConfirmButton ignores the
	/// computer's lock state.
	/// </summary>
	public ScrollSystem computerScrollSystemRef;
	
	public ButtonEvent confirmButtonEvent;
	
	/// <summary>
	/// Taken from the flag sprites during Initialize, and only for scrollers that exist, so an
	/// atlas stays null when its scroller is missing.
	/// </summary>
	exAtlas playerFlagAtlas;
	exAtlas computerFlagAtlas;
	
	/// <summary>
	/// Written by UpdatePlayerInfo and UpdateComputerInfo, then read by UpdateInfo, the purchase
	/// methods, UpdateConfirmButton and the save methods.
	/// </summary>
	int playerSelectedCharacterID;
	int computerSelectedCharacterID;
	
	public GameObject unlockCharacterPopup;
	public exSpriteFont unlockCharacterName;
	public exSprite unlockCharacterImage;
	public exSprite unlockCharacterFlag;
	public exAtlas unlockCharacterAtlas;
	public StarListController unlockCharacterStarList;
	
	public GameObject instruction;
	public exSpriteFont instructionText;
	public exSpriteFont instructionTextHighLight1;
	public exSpriteFont instructionTextHighLight2;
	public GameObject[] instructionTextList;
	
	public PurchasingScript purchaseCharacterScript;
	public exSpriteFont playerCostText1;
	public exSpriteFont playerCostText2;
	public GameObject playerCostMenu1;
	public GameObject playerCostMenu2;
	
	public GameObject messageMenu;
	public exSpriteFont messageFont01;
	public exSpriteFont messageFont02;
	
	public SelectCharacter selectCharacterScript;
	
	/// <summary>
	/// Tints for scroller entries: purchasable and locked entries are darkened almost to black, and
	/// unlocked entries keep their own colors under white.
	/// </summary>
	public Color purchasableCharacterTintedColor = new Color(0.01f, 0.01f, 0.01f, 1.0f);
	public Color lockedCharacterTintedColor = new Color(0.05f, 0.05f, 0.05f, 1.0f);
	public Color unlockedCharacterTintedColor = Color.white;
	
	public GameObject characterLockImage;
	
	/// <summary>
	/// Set by SelectToPurchase and dispatched by SelectConfirm; "purchase" is the only value acted
	/// on.
	/// </summary>
	private string currentAction = string.Empty;
	/// <summary>
	/// Either "player" or "computer"; picks which selected ID PurchaseCharacter charges for.
	/// </summary>
	private string currentParam = string.Empty;
	
	/// <summary>
	/// Holds the real-money purchase menu created by SelectToPurchase.
	/// </summary>
	private GameObject characterPurchaseMenuObject;
	
	/// <summary>
	/// Removing the handler before adding it keeps at most one UpdateInfo subscription, even if
	/// this is called with true more than once; removing a handler that is absent does nothing.
	/// </summary>
	public void CallBackFunctionFlag(bool enable)
	{
		if (enable)
		{
			purchaseCharacterScript.cashMenu.OnCashUpdateCallbackFunctions -= UpdateInfo;
			purchaseCharacterScript.cashMenu.OnCashUpdateCallbackFunctions += UpdateInfo;
		}
		else
		{
			purchaseCharacterScript.cashMenu.OnCashUpdateCallbackFunctions -= UpdateInfo;
		}
	}
	
	public void Initialize (bool hasConfirmButton)
	{
		// The SelectCharacter on this same GameObject is set up first, and its characterScroller
		// is assigned further down.
		SelectCharacter scriptTemp = GetComponent<SelectCharacter>();
		scriptTemp.Initialize();
		
		if (instructionTextHighLight1 != null)
		{
			instructionTextHighLight1.gameObject.SetActive(false);
		}
		
		if (instructionTextHighLight2 != null)
		{
			instructionTextHighLight2.gameObject.SetActive(false);
		}
		
		// When no purchasing script is assigned, the parent's is used, or this object's when there
		// is no parent.
		if (purchaseCharacterScript == null)
		{
			if (transform.parent != null)
			{
				purchaseCharacterScript = transform.parent.GetComponent<PurchasingScript>();
			}
			else 
			{
				purchaseCharacterScript = GetComponent<PurchasingScript>();
			}
		}
		purchaseCharacterScript.Initialize();
		CallBackFunctionFlag(true);
		
		if (playerCostMenu1 != null)
		{
			playerCostMenu1.SetActive(false);
		}
		
		if (playerCostMenu2 != null)
		{
			playerCostMenu2.SetActive(false);
		}
		
		// An ID of 0 means no saved choice, so the configured default is put in before the
		// scrollers are placed on it.
		if (DataManager.Instance.playerCharacterID == 0)
		{
			DataManager.Instance.playerCharacterID = DataManager.Instance.defaultPlayerCharacterID;
		}
		
		if (DataManager.Instance.computerCharacterID == 0)
		{
			DataManager.Instance.computerCharacterID = DataManager.Instance.defaultComputerCharacterID;
		}
		
		if (playerScrollSystemRef == null)
		{
			// The new scroller is parented here at z -700, and its display is set to the player
			// name label.
			GameObject playerScrollSystemObject = Instantiate(Resources.Load(playerScrollSystemPath)) as GameObject;
			playerScrollSystemObject.transform.parent = transform;
			playerScrollSystemObject.transform.localPosition = new Vector3 (0, 0, -700.0f);
			playerScrollSystemRef = playerScrollSystemObject.GetComponent<ScrollSystem>();
			playerScrollSystemRef.display = playerNameFontRef;
		}
		
		scriptTemp.characterScroller = playerScrollSystemRef;
		
		if (playerScrollSystemRef != null)
		{
			// SetUpScrollSystem subscribes UpdatePlayerInfo, so later scroller changes refresh the
			// player panel.
			SetUpScrollSystem(playerScrollSystemRef, "PlayerSelectionList", UpdatePlayerInfo, DataManager.Instance.playerCharacterID);
			playerFlagAtlas = playerFlagSpriteRef.atlas;
			playerScrollSystemRef.SetPlayerIndex(0);
		}
		
		if (computerScrollSystemRef != null)
		{
			SetUpScrollSystem(computerScrollSystemRef,"ComputerSelectionList", UpdateComputerInfo, DataManager.Instance.computerCharacterID);
			computerFlagAtlas = computerFlagSpriteRef.atlas;
			computerScrollSystemRef.SetPlayerIndex(1);
		}
		
		// Every instruction text object starts hidden; null entries in the array are skipped.
		foreach (GameObject ob in instructionTextList)
		{
			if (ob != null)
			{
				ob.SetActiveRecursively(false);
			}
		}
		// Instruction text is built only when unlocking is allowed and the game is in SCORE mode.
		if (DataManager.Instance.canUnlockCharacters) 
		{
			GameObject activeObject = null;
			if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.SCORE)
			{
				if (instructionText != null)
				{	
					// The instruction panel stays hidden while its text is rebuilt and is shown
					// again at the end of this block.
					instruction.SetActive(false);
					// Without a stored challenge target, the generic challenge message is shown
					// and both names in it are highlighted.
					if (!PlayerPrefs.HasKey("CharacterToBeChallenged"))
					{
						instructionText.text = "Let's challenge Aro Venn or Pero Mast in a 21-point match now to unlock a new character!";
						instructionText.text = DataManager.Instance.SetStringIntoSeveralLine(instructionText.text, 60);
						instructionText.Commit();
						
						if (instructionTextHighLight1 != null)
						{
							instructionTextHighLight1.text = "Aro Venn";
							// Highlighting runs after Commit, on the text as already wrapped by
							// SetStringIntoSeveralLine.
							DataManager.Instance.HighlightSelectedText(instructionText,instructionTextHighLight1,instructionText.text,instructionTextHighLight1.text,2,0);
						} 
						
						if (instructionTextHighLight2 != null)
						{
							instructionTextHighLight2.text = "Pero Mast";
							DataManager.Instance.HighlightSelectedText(instructionText,instructionTextHighLight2,instructionText.text, instructionTextHighLight2.text, 2, 0);
						}
						
					}
					else
					{
						string tempCharacterName = string.Empty;
						
					    int tempCharacterID = PlayerPrefs.GetInt("CharacterToBeChallenged");
					
						CharacterData tempCharacterData = CharacterDatabase.Instance.GetCharacterDataByID(tempCharacterID) ;
					
						// UNKNOWN is used when the stored ID has no character data; the value is
						// only logged.
						CharacterDatabase.CharacterType tempCharType;
					
						if (tempCharacterData != null)
						{
							tempCharType = tempCharacterData.GetCharacterType();
						}
						else
						{
							tempCharType = CharacterDatabase.CharacterType.UNKNOWN;
						}
					
						Debug.Log (tempCharType+"++++++++++++++++++++++++++++++++++++");
						
						// Characters flagged useJSMoney get the coin message, and all others get
						// the challenge message.
						if (tempCharacterData != null && tempCharacterData.useJSMoney)
						{
							instructionText.text = "Earn more JS Coins to unlock 5-star players.";
						}
						
						else
						{
						    instructionText.text = "Let's challenge the newly unlocked character in 21-point match to unlock a new character.";
						}
						
						instructionText.text =  DataManager.Instance.SetStringIntoSeveralLine(instructionText.text, 50);
						instructionText.Commit();
						
						if (instructionTextHighLight1 != null)
						{ 
							DataManager.Instance.HighlightSelectedText(instructionText, instructionTextHighLight1, instructionText.text, tempCharacterName, 2, 0);
						} 
					}
					
					
					if (activeObject != null)
					{
						activeObject.SetActiveRecursively(true);
					}
		
					instruction.SetActive(true);
				}
			
			}	
		}
		
		// Hiding the confirm button also makes UpdateConfirmButton return early, because it checks
		// activeSelf.
		if (!hasConfirmButton)
		{
			confirmButtonEvent.gameObject.SetActive(false);
		}
		
		InitShowUnlockCharacter();
		// The purchase message box starts hidden until ShowMessageBox opens it.
		ShowFrame(false);
	}
	
	/// <summary>
	/// Wires one scroller to the UI camera and a selection callback, fills it with the filtered
	/// character list and tints its entries. Each call adds one more callback subscription, so
	/// Initialize calls it once per scroller.
	/// </summary>
	public void SetUpScrollSystem(ScrollSystem ScrollSystemRef, string name, System.Action<string> onUpdateCallbackFunction, int characterID)
	{
		ScrollSystemRef.cam = SceneController.Instance.cameraUI;
		ScrollSystemRef.OnUpdateCallbackFunctions += onUpdateCallbackFunction;
	
		List<int> characterIDList = DataManager.Instance.GetFilteredCharacterIdList();
		
		List<string> characterStringList = CharacterDatabase.Instance.GetCharacterStringList(true,characterIDList);
		ScrollSystemRef.Initiate(name, characterStringList, false);
		
		List<int> currentUnlockedCharacterIDList = DataManager.Instance.GetCurrentUnlockedCharacterIDList();
		
		List<GameObject> allGameObjectsList = ScrollSystemRef.GetAllObjectsInList();
		
		// Every entry is first tinted as locked, and the next two passes override that for
		// unlocked and then purchasable IDs. An ID in both lists ends up with the purchasable tint
		// because that pass runs last.
		foreach(GameObject ob in allGameObjectsList)
		{
			exSprite tempSprite = ob.GetComponent<exSprite>();
			tempSprite.color = lockedCharacterTintedColor;
			
		}
		
		foreach(int item in currentUnlockedCharacterIDList)
		{
			// IDs of 0 and IDs found in characterIDList are skipped. Entries are found by the
			// character type's name.
			if (item != 0 && !(characterIDList.Contains(item)))
			{
			CharacterData tempData = CharacterDatabase.Instance.GetCharacterDataByID(item);
			string tempString = tempData.GetCharacterType().ToString();
			GameObject tempObjectInScroller = ScrollSystemRef.GetObjectInList(tempString);													
			exSprite tempSprite = tempObjectInScroller.GetComponent<exSprite>();
			tempSprite.color = unlockedCharacterTintedColor;
			}
		}
		
		foreach(int item in DataManager.Instance.currentPurchasebleCharacterIDList)
		{
			if (item != 0 && !(characterIDList.Contains(item)))
			{
			CharacterData tempData = CharacterDatabase.Instance.GetCharacterDataByID(item);
			string tempString = tempData.GetCharacterType().ToString();
			GameObject tempObjectInScroller = ScrollSystemRef.GetObjectInList(tempString);													
			exSprite tempSprite = tempObjectInScroller.GetComponent<exSprite>();
			tempSprite.color = purchasableCharacterTintedColor;
			}
		}
		
		// The start position is looked up by the character's image path, not by its type name.
		CharacterData currentCharacterData = CharacterDatabase.Instance.GetCharacterDataByID(characterID);
		string currentCharacterString = currentCharacterData.GetImagePath();
		int currentCharacterIndex = ScrollSystemRef.GetObjectIndexInList(currentCharacterString);
		
		ScrollSystemRef.SetPlayerIndex(currentCharacterIndex);
	}

	
	/// <summary>
	/// Redraws both panels from the stored selected IDs, so cost-button states follow the current
	/// cash. It runs on cash updates and after a real-money purchase.
	/// </summary>
	public void UpdateInfo()
	{
		Debug.Log("--- Update Info ---");
		string firstString = string.Empty;
		string secondString = string.Empty;

		CharacterData firstData = CharacterDatabase.Instance.GetCharacterDataByID(playerSelectedCharacterID);
		CharacterData secondData = CharacterDatabase.Instance.GetCharacterDataByID(computerSelectedCharacterID);

		if (firstData != null)
		{
			firstString = firstData.GetCharacterType().ToString();
			UpdatePlayerInfo(firstString);
		}

		if (secondData != null)
		{
			secondString = secondData.GetCharacterType().ToString();
			UpdateComputerInfo(secondString);
		}
	}
	
	/// <summary>
	/// This single-string overload matches the System.Action&lt;string&gt; signature that the
	/// scroller callback expects.
	/// </summary>
	void UpdatePlayerInfo(string parameterString)
	{
		UpdatePlayerInfo(false, parameterString);
	}
	
	void UpdatePlayerInfo(bool purchaseAction, string parameterString)
	{
		CharacterData tempData = GetProcessedCharacterInfo(parameterString);
		
		// The lock image is cleared before the null check, so an unknown string leaves it hidden.
		if (characterLockImage != null)
		{
			characterLockImage.SetActive(false);
		}
		
		if (tempData == null)
		{
			return;
		}
		
		// SelectCharacter is told about the scroll before playerSelectedCharacterID changes.
		if (selectCharacterScript != null)
		{
			selectCharacterScript.SelectedWithScroller(purchaseAction, parameterString);
		}
		
		playerSelectedCharacterID = tempData.GetCharacterID();
		
		// The cost menu is hidden here and shown again below only when the character can be
		// bought.
		if (playerCostMenu1 != null)
		{
			playerCostMenu1.SetActive(false);
		}
		
		// Unlocked characters show their translated name and real stats, and their scroller entry
		// is tinted back to full color.
		if (DataManager.Instance.IsUnlockedCharacter(playerSelectedCharacterID))
		{
			playerNameFontRef.text = TranslateManager.Instance.TranslateSelectedTextOnly(tempData.GetNameString(), 2);
			TranslateManager.Instance.ChangeBitMapFont(playerNameFontRef);
			playerAgeFontRef.text = tempData.GetAgeString();
			playerHandednessFontRef.text = tempData.GetHandednessTypeString();
			playerHeightFontValueRef.text = tempData.GetHeightInCentimeterString(playerHeightFontRef); 
			playerWeightFontValueRef.text = tempData.GetWeightString(playerWeightFontRef);
			if (playerFlagAtlas != null)
			{
				playerFlagSpriteRef.SetSprite (playerFlagAtlas, playerFlagAtlas.GetIndexByName(tempData.GetCountryTexturePath()));
			}
			playerStarList.UpdateStars(tempData.GetNumberOfStars());
			playerScrollSystemRef.GetObjectInList(parameterString).GetComponent<exSprite>().color = unlockedCharacterTintedColor;
		}
		else
		{
			// Locked characters still show their flag and star count, but their name and stats are
			// masked.
			if (characterLockImage != null)
			{
				characterLockImage.SetActive(true);
			}
			playerNameFontRef.text = TranslateManager.Instance.TranslateSelectedTextOnly("- Locked -", 1);
	
			playerAgeFontRef.text = "????";
			TranslateManager.Instance.ChangeBitMapFont(playerAgeFontRef);
			playerHandednessFontRef.text = "????";
			playerHeightFontRef.text = string.Empty;
			playerHeightFontValueRef.text = "????"; 
			TranslateManager.Instance.ChangeBitMapFont(playerHeightFontValueRef);
			playerWeightFontRef.text = string.Empty;
			playerWeightFontValueRef.text = "????";
			TranslateManager.Instance.ChangeBitMapFont(playerWeightFontValueRef);
			playerFlagSpriteRef.SetSprite (playerFlagAtlas, playerFlagAtlas.GetIndexByName(tempData.GetCountryTexturePath()));
			playerStarList.UpdateStars(tempData.GetNumberOfStars());
		}
		
		// The cost button appears only when the character is in the purchasable list, has a price
		// above 0 and the menu exists.
		if (DataManager.Instance.GetCurrentPurchasebleCharacterIDList().Contains(tempData.GetCharacterID()) && tempData.GetPrice() > 0 && playerCostMenu1 != null)
		{
			playerCostMenu1.SetActive(true);
			
			ButtonEvent tempEvent = playerCostMenu1.GetComponent<ButtonEvent>();
			
			if (tempEvent != null)
			{
				Debug.Log (DataManager.Instance.GetPlayerCash()+" : "+tempData.GetPrice());
				// J$ prices enable the button only when cash covers the price: with cash 500 and
				// price 800 it is disabled. Real-money prices are shown in USD with two decimals,
				// as in "USD 1.99", and always enabled.
				if (!tempData.isRealMoney)
				{
					tempEvent.SetButtonDisplayText("J$ "+tempData.GetPrice().ToString());
					if (DataManager.Instance.GetPlayerCash() >= tempData.GetPrice())
					{
						tempEvent.EnableButton();
					}
					else
					{
						tempEvent.DisableButton();
					}
				}
				else
				{
					tempEvent.SetButtonDisplayText("USD "+tempData.GetPriceInUSD().ToString("f2"));
					tempEvent.EnableButton();
				}
			}
		}
		
		// Every label is committed after its text changes; the height and weight captions are
		// committed even when they were left unchanged.
		playerNameFontRef.Commit();
		playerAgeFontRef.Commit();
		playerHandednessFontRef.Commit();
		playerHeightFontRef.Commit();
		playerHeightFontValueRef.Commit();
		playerWeightFontRef.Commit();
		playerWeightFontValueRef.Commit();
		playerFlagSpriteRef.Commit();
		
		UpdateConfirmButton();
	}
	
	void UpdateComputerInfo(string parameterString)
	{
		UpdateComputerInfo(false, parameterString);
	}
	
	/// <summary>
	/// Works like UpdatePlayerInfo for the computer side, but without translation or bitmap-font
	/// switching, and the J$ price goes to playerCostText2 instead of the button text.
	/// </summary>
	void UpdateComputerInfo(bool purchaseAction, string parameterString)
	{
		CharacterData tempData = GetProcessedCharacterInfo(parameterString);
		
		if (characterLockImage != null)
		{
			characterLockImage.SetActive(false);
		}
		
		if (tempData == null)
		{
			return;
		}
		
		if (selectCharacterScript != null)
		{
			selectCharacterScript.SelectedWithScroller(purchaseAction, parameterString);
		}
		
		computerSelectedCharacterID = tempData.GetCharacterID();
		
		if (playerCostMenu2 != null)
		{
			playerCostMenu2.SetActive(false);
		}
		
		if (DataManager.Instance.IsUnlockedCharacter(computerSelectedCharacterID))
		{
			computerNameFontRef.text = tempData.GetNameString();
			computerAgeFontRef.text = tempData.GetAgeString();
			computerHandednessFontRef.text = tempData.GetHandednessTypeString();
			computerHeightFontRef.text = tempData.GetHeightInCentimeterString(); 
			computerWeightFontRef.text = tempData.GetWeightString();
			if (computerFlagAtlas != null)
			{
				computerFlagSpriteRef.SetSprite (computerFlagAtlas, computerFlagAtlas.GetIndexByName(tempData.GetCountryTexturePath()));
			}
			computerStarList.UpdateStars(tempData.GetNumberOfStars());
			computerScrollSystemRef.GetObjectInList(parameterString).GetComponent<exSprite>().color = unlockedCharacterTintedColor;
		}
		else
		{
			if (characterLockImage != null)
			{
				characterLockImage.SetActive(true);
			}
			computerNameFontRef.text = "- Locked -";
			computerAgeFontRef.text = "????";
			computerHandednessFontRef.text = "????";
			computerHeightFontRef.text = "????";
			computerWeightFontRef.text = "????";
			computerFlagSpriteRef.SetSprite (computerFlagAtlas, computerFlagAtlas.GetIndexByName(tempData.GetCountryTexturePath()));
			computerStarList.UpdateStars(tempData.GetNumberOfStars());
		}
		
		// Same visibility rule as the player's cost menu; real-money prices only enable the
		// button, and the J$ label is written either way.
		if (DataManager.Instance.GetCurrentPurchasebleCharacterIDList().Contains(tempData.GetCharacterID()) && tempData.GetPrice() > 0 && playerCostMenu2 != null)
		{
			playerCostText2.text = "J$ " + tempData.GetPrice();
			playerCostText2.Commit();
			playerCostMenu2.SetActive(true);
			
			ButtonEvent tempEvent = playerCostMenu2.GetComponent<ButtonEvent>();
			
			if (tempEvent != null)
			{
				if (!tempData.isRealMoney)
				{
					if (DataManager.Instance.GetPlayerCash() >= tempData.GetPrice())
					{
						tempEvent.EnableButton();
					}
					else
					{
						tempEvent.DisableButton();
					}
				}
				else
				{
					tempEvent.EnableButton();
				}
			}
		}
		
		UpdateConfirmButton();
	}
	
	/// <summary>
	/// Turns a scroller entry string into a CharacterType and then into its data; callers return
	/// early when this gives null.
	/// </summary>
	CharacterData GetProcessedCharacterInfo(string parameterString)
	{
		return CharacterDatabase.Instance.GetCharacterData(DataManager.Instance.GetCharacterType(parameterString));
	}
	
	/// <summary>
	/// Confirm is enabled only when the player's choice is unlocked and, if a computer scroller
	/// exists, the computer's choice is too.
	/// </summary>
	void UpdateConfirmButton()
	{
		if (!confirmButtonEvent.gameObject.activeSelf)
		{
			return;
		}
		
		if (!DataManager.Instance.IsUnlockedCharacter(playerSelectedCharacterID) || 
			(!DataManager.Instance.IsUnlockedCharacter(computerSelectedCharacterID) && computerScrollSystemRef != null))
		{
			confirmButtonEvent.DisableButton();
		}
		else 
		{
			confirmButtonEvent.EnableButton();
		}

	}

	public void BackToMainMenu()
	{
		Application.LoadLevel("MainMenu");
	}
	
	/// <summary>
	/// Stores both selections and saves them, unlike CompleteTrainingSelection, which only stores
	/// them before loading the training scene.
	/// </summary>
	public void SaveSelection()
	{
		DataManager.Instance.playerCharacterID = playerSelectedCharacterID;
		DataManager.Instance.computerCharacterID = computerSelectedCharacterID;
		DataManager.Instance.SaveCurrentCharacterSelection();
		
	}
	
	public void CompleteTrainingSelection()
	{
		DataManager.Instance.playerCharacterID = playerSelectedCharacterID;
		DataManager.Instance.computerCharacterID = computerSelectedCharacterID;
		Application.LoadLevel("TrainingScene");
	}
	
	/// <summary>
	/// Tears down the objects of whichever scrollers exist.
	/// </summary>
	public void DestroyAll()
	{
		if(playerScrollSystemRef != null)
		{
			playerScrollSystemRef.DestroyAll();
		}
		
		if (computerScrollSystemRef != null)
		{
			computerScrollSystemRef.DestroyAll();
		}	
	}

	/// <summary>
	/// A value of 0 from GetUnlockCharacter means nothing new to announce, so the popup is hidden.
	/// </summary>
	void InitShowUnlockCharacter()
	{
		int unlockedCharacter = DataManager.Instance.GetUnlockCharacter();
		
		if(unlockedCharacter != 0)
		{
			SetUnlockCharacterData(unlockedCharacter);
			unlockCharacterPopup.SetActive(true);
		}
		else
		{	
			unlockCharacterPopup.SetActive(false);
		}
	}
	
	void SetUnlockCharacterData(int unlockedCharacter)
	{
		CharacterData character = CharacterDatabase.Instance.GetCharacterDataByID(unlockedCharacter);
		
		// Scans the atlas for an element named after the character's image path and shows it; with
		// no match, the image stays as it was.
		for(int i = 0; i < unlockCharacterAtlas.elements.Length; i++)
		{
			if (unlockCharacterAtlas.elements[i].name == character.GetImagePath())
			{
				unlockCharacterImage.SetSprite(unlockCharacterAtlas, i);
				unlockCharacterImage.Commit();
			}
		}
		exAtlas tempAtlas = unlockCharacterFlag.atlas;
		unlockCharacterFlag.SetSprite(tempAtlas, tempAtlas.GetIndexByName(character.GetCountryTexturePath()));
		unlockCharacterName.text = character.GetNameString();
		unlockCharacterName.Commit();
		unlockCharacterStarList.UpdateStars(character.GetNumberOfStars());
	}
	
	public void HideUnlockCharacterDisplay()
	{
		// The comparison uses UnityEngine.Object's bool conversion, so it holds when the popup is
		// assigned and not destroyed; the PlayerPrefs key is deleted before the popup is hidden.
		if(true == unlockCharacterPopup)
		{
			PlayerPrefs.DeleteKey("UnlockCharacterKey");
			unlockCharacterPopup.SetActive(false);
		}
	}

	/// <summary>
	/// Records the pending action and side first, so a later SelectConfirm knows what to buy.
	/// Real-money characters open a purchase menu that calls UpdateInfo when done. J$ characters
	/// open the confirm box with their price.
	/// </summary>
	public void SelectToPurchase(string param)
	{
		currentAction = "purchase";
		currentParam = param;
		
		CharacterData tempData = null;
		
		int price = 0;
		
		if (param == "player")
		{
			tempData = CharacterDatabase.Instance.GetCharacterDataByID(playerSelectedCharacterID);
		}
		else if (param == "computer")
		{
			tempData = CharacterDatabase.Instance.GetCharacterDataByID(computerSelectedCharacterID);
		}
		
		if (tempData != null)
		{
			if (tempData.isRealMoney)
			{
				characterPurchaseMenuObject = Instantiate(Resources.Load("Prefabs/InAppPurchase/CharacterPurchaseMenu", 
													  typeof(GameObject))) as GameObject;
				BuyCharacterMenu temp = characterPurchaseMenuObject.GetComponent<BuyCharacterMenu>();
				temp.SetOnPurchasingCharacterComplete(UpdateInfo);
			    TranslateManager.Instance.TranslateImageInObject(characterPurchaseMenuObject, "JS Coin");
				TranslateManager.Instance.TranslateTextInObject(characterPurchaseMenuObject);
			}
			else
			{
				price = tempData.GetPrice();
				// The price replaces "000" in the translated message: a price of 1500 gives
				// "UNLOCK THIS CHARACTER WITH J$1500?".
				ShowMessageBox("UNLOCK THIS CHARACTER WITH J$000?", 
						   price);
			}
		}
	}
	
	/// <summary>
	/// Re-checks cash against the price before unlocking, so nothing changes when cash is short.
	/// OnPurchaseCharacter is raised whether or not the purchase went through.
	/// </summary>
	public void PurchaseCharacter()
	{
		int tempCash = DataManager.Instance.GetPlayerCash();
		
		if (currentParam == "player")
		{
			int tempPrice = CharacterDatabase.Instance.GetCharacterDataByID(playerSelectedCharacterID).GetPrice();
			if (tempCash >= tempPrice) 
			{
				// The character is unlocked before ClosePurchaseMenu, so its refresh shows the
				// unlocked stats and enables confirm.
				DataManager.Instance.UnlockCharacter(playerSelectedCharacterID);
				ClosePurchaseMenu(currentParam);
		
				purchaseCharacterScript.Purchase(tempPrice, playerCostMenu1, true);
				FlurryLogManager.Instance.LogPurchaseCharacter(CharacterDatabase.Instance.GetCharacterDataByID(playerSelectedCharacterID).characterName);
			}
		}
		else if (currentParam == "computer")
		{
			int tempPrice = CharacterDatabase.Instance.GetCharacterDataByID(computerSelectedCharacterID).GetPrice();
			if (tempCash >= tempPrice) 
			{
				DataManager.Instance.UnlockCharacter(computerSelectedCharacterID);
				ClosePurchaseMenu(currentParam);
				purchaseCharacterScript.Purchase(tempPrice, playerCostMenu2, true);
				FlurryLogManager.Instance.LogPurchaseCharacter(CharacterDatabase.Instance.GetCharacterDataByID(computerSelectedCharacterID).characterName);
			}
		}
		if (DataManager.Instance.OnPurchaseCharacter != null)
		{
			DataManager.Instance.OnPurchaseCharacter();
		}
	}
	
	/// <summary>
	/// Redraws the side that was bought. When both sides show the same character, the player panel
	/// is refreshed and both scroller entries and cost menus are updated, because one purchase
	/// unlocks it for both sides.
	/// </summary>
	void ClosePurchaseMenu(string param)
	{
		string firstString = string.Empty;
		string secondString = string.Empty;
		
		CharacterData firstData = CharacterDatabase.Instance.GetCharacterDataByID(playerSelectedCharacterID);
		CharacterData secondData = CharacterDatabase.Instance.GetCharacterDataByID(computerSelectedCharacterID);
		
		if (firstData != null)
		{
			firstString = firstData.GetCharacterType().ToString();
		}
		
		if (secondData != null)
		{
			secondString = secondData.GetCharacterType().ToString();
		}
		
		// Entries are compared by type name, and an ID without data gives an empty string.
		if (firstString == secondString)
		{
			UpdatePlayerInfo(firstString);
			
			playerScrollSystemRef.GetObjectInList(firstString).GetComponent<exSprite>().color = unlockedCharacterTintedColor;
			computerScrollSystemRef.GetObjectInList(secondString).GetComponent<exSprite>().color = unlockedCharacterTintedColor;
			
			if (playerCostMenu1 != null)
			{
				playerCostMenu1.SetActive(false);
			}
			if (playerCostMenu2 != null)
			{
				playerCostMenu2.SetActive(false);
			}
		
		}
		else if (param == "player")
		{
			UpdatePlayerInfo(firstString);
			
			playerScrollSystemRef.GetObjectInList(firstString).GetComponent<exSprite>().color = unlockedCharacterTintedColor;
			if (playerCostMenu1 != null)
			{
				playerCostMenu1.SetActive(false);
			}
		}
		else
		{
			UpdateComputerInfo(secondString);
			
			computerScrollSystemRef.GetObjectInList(secondString).GetComponent<exSprite>().color = unlockedCharacterTintedColor;
			if (playerCostMenu2 != null)
			{
				playerCostMenu2.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// The frame is shown and translated first, then the message is translated, its "000"
	/// placeholder is replaced (every occurrence), and it is wrapped through
	/// SetStringIntoSeveralLine before commit.
	/// </summary>
	public void ShowMessageBox(string message, int price)
	{
		ShowFrame(true);
		message = TranslateManager.Instance.TranslateSelectedTextOnly(message, 1);
		message = message.Replace("000", price.ToString());
		TranslateManager.Instance.ChangeBitMapFont(messageFont01);
		messageFont01.text = DataManager.Instance.SetStringIntoSeveralLine(message, 20);
		messageFont01.Commit();
		
	}
	
	/// <summary>
	/// Opening the frame also translates the text inside it, while closing it only deactivates it.
	/// </summary>
	public void ShowFrame(bool isShown)
	{
		messageMenu.SetActive(isShown);
		if(isShown)
		{
			TranslateManager.Instance.TranslateTextInObject(messageMenu);
		}
	}
	
	/// <summary>
	/// Closes the box, then carries out the pending action; currentAction is not cleared here.
	/// </summary>
	public void SelectConfirm()
	{
		ShowFrame(false);
		
		switch (currentAction)
		{
		case "purchase":
			PurchaseCharacter();
			break;
		}
	}
	
	public void SelectCancel()
	{
		ShowFrame(false);
	}
	
	public void SetPurchasingScript(PurchasingScript script)
	{
		purchaseCharacterScript = script;
	}
	
	/// <summary>
	/// Passes the request to SelectCharacter, which moves the scroller to the given type.
	/// </summary>
	public void ScrollToCharacter(CharacterDatabase.CharacterType characterType)
	{
		selectCharacterScript.SelectCharacterByCharacterType(characterType);
	}
	
	public CharacterDatabase.CharacterType GetSelectedCharacterType()
	{
		return selectCharacterScript.GetSelectedCharacterType();
	}
}
