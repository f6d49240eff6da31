/*
 * Drives the exhibition screen for choosing a stadium and a winning score. TurnOnCameras shows its
 * cameras, builds the list of visible stadium IDs, restores the saved stadium and score, and
 * subscribes UpdateStadiumSelection to cash updates; TurnOffCameras and OnDestroy remove that
 * subscription. The stadium menu reports a position in the visible list, and every lookup maps
 * that position through visibleStadiumIDList to a stadium ID before asking DataManager for its
 * info. UpdateStadiumSelection enables the confirm button only for unlocked stadiums, then fires
 * OnSelectionChangedCallbackFunctions. Confirm stores the chosen ID and switches to the exhibition
 * start-match mode.
 */
using UnityEngine;
using System.Collections.Generic;
using Galretix.Framework.Network;
using System;

public class StadiumSelection : MonoBehaviour 
{
	#region Variables
	public Camera cameraMain;
	public Camera cameraUI;
	public Camera cameraUI2;
	public PurchasingScript purchasingStadiumScriptRef;
	public StadiumMenu StadiumMenuRef;
	
	public GameObject selectionBox;
	
	public ButtonEvent confirmButtonEvent;
	
	Transform selectTransform;
	ButtonEvent selectedButton;
	

	exAtlas atlasComponent;
	
	DataManager.StadiumInfo selectedStadiumInfo;


	/// <summary>
	/// IDs of visible stadiums in DataManager order; null until TurnOnCameras runs, so the
	/// index-based methods other than UpdateStadiumSelection need that call first.
	/// </summary>
	List<int> visibleStadiumIDList;
	
	public int numberOfStadiums;
	public int selectedStadiumIndex = 0;
	
	public ButtonEvent[] ScoreBoardSetUp;
	
	#region Message Box Variables
	public GameObject messageMenu;
	public exSpriteFont messageFont01;
	public exSpriteFont messageFont02;
	string currentAction = string.Empty;
	string currentParam = string.Empty;
	#endregion
	
	public System.Action OnSelectionChangedCallbackFunctions;
	#endregion
	#region Virtual Function
	
	public void Start()
	{
		// Half the screen height as orthographic size gives one world unit per pixel, e.g. a
		// 720-pixel-high screen gives size 360 and a view 720 units tall.
		cameraUI.orthographicSize = Screen.height * 0.5f;
		
		// Removing the cash handler here does nothing harmful, because C# ignores removal of a
		// delegate that was never added.
		TurnOffCameras();
	}
	#endregion
	#region Custom Function
	public void TurnOnCameras()
	{
		SceneController.Instance.cameraUI = cameraUI;
		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);
		cameraUI2.gameObject.SetActive(true);
		
		// Paired with the removal in TurnOffCameras and OnDestroy, so each on/off cycle leaves at
		// most one subscription.
		purchasingStadiumScriptRef.cashMenu.OnCashUpdateCallbackFunctions += UpdateStadiumSelection;
		ShowFrame(false);	
		
		purchasingStadiumScriptRef.Initialize();
		
		StadiumMenuRef.Initialize(true);
		
		// Only 8, 15 and 21 are accepted; any other stored value falls back to 21 so SelectScoring
		// below has a matching button.
		if (DataManager.Instance.winningScore != 8 &&
			DataManager.Instance.winningScore != 15 &&
			DataManager.Instance.winningScore != 21) {
			DataManager.Instance.winningScore = 21;
		}
		
		visibleStadiumIDList = new List<int>();
		foreach(DataManager.StadiumInfo info in DataManager.Instance.listOfStadiums)
			if (info.isVisible == true)
				visibleStadiumIDList.Add(info.ID);
		
		// The menu works in positions within the visible list, so the saved ID is turned into its
		// position; a hidden or unknown ID gives -1 and the menu's own selection is kept.
		int selectedIndex = visibleStadiumIDList.IndexOf(DataManager.Instance.SelectedStadiumID);
		if (selectedIndex >= 0) 
		{
			StadiumMenuRef.EquipItem(selectedIndex.ToString());
		}		
		
		SelectScoring(DataManager.Instance.winningScore.ToString());
	}
	
	public void TurnOffCameras()
	{
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive(false);
		cameraUI2.gameObject.SetActive(false);
		
		purchasingStadiumScriptRef.cashMenu.OnCashUpdateCallbackFunctions -= UpdateStadiumSelection;
	}
	
	void OnDestroy()
	{
		purchasingStadiumScriptRef.cashMenu.OnCashUpdateCallbackFunctions -= UpdateStadiumSelection;
	}
	
	public void Confirm()
	{
		SaveStadiumSelection();
		SceneController.Instance.SelectGameMode(SceneController.GameMode.EXHIBITION_START_MATCH);
	}
	
	public void GoBack()
	{
		PlayerPrefs.SetString("ExhibitionSelectComputerCharacter", string.Empty);
		SceneController.Instance.GoBackToPreviousScene();
	}
	
	public void SelectScoring(string winningScore)
	{	
		// The button is found by GameObject name, so a scene object must be named exactly as the
		// score text, e.g. "15"; all score buttons are deselected first so only this one shows as
		// chosen.
		GameObject scoreObject = GameObject.Find(winningScore);
		Transform selectTransform = scoreObject.transform;
		ButtonEvent selectButton = scoreObject.GetComponent<ButtonEvent>();
		
		foreach(ButtonEvent ScoreSetUp in ScoreBoardSetUp)
		{
			ScoreSetUp.DeselectButton();
		}
		

		
		selectButton.SelectButton();
		
		DataManager.Instance.winningScore = int.Parse(winningScore);
		// Every scoring choice also sets the games needed to win to 2.
		DataManager.Instance.winningGames = 2;
	}

	public void PurchaseStadium()
	{
		// check is money enough to buy stadium
		int tempCount = DataManager.Instance.GetPlayerCash();
		DataManager.StadiumInfo selectedInfo = GetSelectedStadiumInfo();
		int price = selectedInfo.price;
		
		// Cash equal to the price is enough; with less cash nothing changes.
		if(tempCount >= price)
		{
			selectedInfo.SetIsLocked(false);
			UpdateStadiumSelection();
			
			DataManager.Instance.SavePurchasedStadiumList();
		}
	}
	
	public void UpdateStadiumSelection()
	{
		// Can run from the cash callback, which is subscribed before TurnOnCameras builds the
		// list, so these guards skip it until the list exists and has entries.
		if (visibleStadiumIDList == null) return;
		if (visibleStadiumIDList.Count == 0) return;
		selectedStadiumIndex = StadiumMenuRef.GetSelectedStadiumIndex();
		// Example: visible IDs [2, 5, 7] with menu position 1 give stadium ID 5, which
		// GetStadiumInfo receives.
		int visibleStadiumListIndex = visibleStadiumIDList[selectedStadiumIndex];
		
		DataManager.StadiumInfo selectedInfo = (DataManager.Instance.GetStadiumInfo(visibleStadiumListIndex));
		if(selectedInfo.GetIsLocked())
		{
			confirmButtonEvent.DisableButton();
		}
		else
		{
			confirmButtonEvent.EnableButton();
		}
		
		//invoke any callback functions from this class
		if(OnSelectionChangedCallbackFunctions != null)
			OnSelectionChangedCallbackFunctions();
	}
	
	public void SaveStadiumSelection()
	{
		Debug.Log(StadiumMenuRef.GetSelectedStadiumIndex());
		// Stores the stadium ID rather than the menu position, so TurnOnCameras can map it back to
		// a position next time.
		DataManager.Instance.SelectedStadiumID = visibleStadiumIDList[StadiumMenuRef.GetSelectedStadiumIndex()];
	}
	
	#region Accessor Methods
	public List<int> GetVisibleStadiumIDList()
	{
		return this.visibleStadiumIDList;
	}
	
	public int GetSelectedStadiumIndex()
	{
		// This is the position cached by the last UpdateStadiumSelection, not read live from the
		// menu; GetSelectedStadiumInfo uses the same cached value.
		return this.selectedStadiumIndex;
	}
	
	public DataManager.StadiumInfo GetSelectedStadiumInfo()
	{
		int visibleStadiumListIndex = visibleStadiumIDList[selectedStadiumIndex];
		DataManager.StadiumInfo stadiumInfo = DataManager.Instance.GetStadiumInfo(visibleStadiumListIndex);
			
		return stadiumInfo;
	}
	#endregion
	
	#region Message Box Function
	public void ShowMessageBox(string message1, string message2)
	{
		ShowFrame(true);
		
		messageFont01.text = message1;
		messageFont02.text = message2;
	}
	
	public void ShowFrame(bool isShown)
	{
		messageMenu.SetActive(isShown);
	}
	
	public void SelectConfirm()
	{
		ShowFrame(false);
		switch (currentAction) 
		{
			case "purchase": 	PurchaseStadium(); 	break;	
		}
	}
	
	public void SelectCancel()
	{
		ShowFrame(false);
	}
	
	public void BackButtonPressed()
	{
		// The back button first closes an open message box and only leaves the screen when none is
		// showing.
		if (messageMenu.activeSelf)
		{
			ShowFrame(false);
		}
		else
		{
			GoBack();
		}
	}
	#endregion
	#endregion
	
}
