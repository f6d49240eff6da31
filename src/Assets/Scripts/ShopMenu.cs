/*
 * Drives a shop screen built from four sub-menus, each instantiated from a Resources prefab and
 * switched with tab buttons. TurnOnCameras turns on the shop's cameras and light. It then calls
 * Initial, which destroys the menus from any earlier opening, rebuilds all four and selects tab 0.
 * Switching tabs swaps the world positions of the current and the chosen menu, and `selected`
 * records the current index into SelectionList and ShopOption. Restoring purchases shows a
 * preloader and starts a countdown in Update, and either the restore callback or the timeout hides
 * the preloader again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopMenu : MonoBehaviour {
	public Camera cameraMain;
	public Camera cameraUI;
	public Camera cameraModel;
	public Light lightRef;
	
	public exSpriteFont cashDisplayTextRef;
	
	// The path to get recources
	public string characterSelectionPath;
	public string wardrobeSelectionPath;
	public string stadiumSelectionPath;
	public string jsPlusSelectionPath;
	
	//MenuList
	private GameObject characterSelection;
	private GameObject wardrobeSelection;
	private GameObject stadiumSelection;
	private GameObject jsPlusSelection;
	
	// Tabs
	public ButtonEvent characterTab;
	public ButtonEvent wardrobeTab;
	public ButtonEvent stadiumTab;
	public ButtonEvent jsPlusTab;
	
	public GameObject restoreFrameRef;

	public ButtonEvent[] ShopOption;
	
	// Use for deactivate the whole shop while restoring
	public GameObject PreloaderObject;
	
	public float DefaultTimer= 30;
	/// <summary>
	/// Counts down by frame time only while isStartTimer is true. RestoreInAppPurchases resets it
	/// to DefaultTimer each time.
	/// </summary>
	private float TimerOutTimer= 30;
	
	private bool isStartTimer= false;

	/// <summary>
	/// Menus are added in the order character, wardrobe, stadium, JS plus. That keeps list indices
	/// in line with the `selected` values 0 to 3 used by the switch statements and ShopOption.
	/// </summary>
	private List<GameObject> SelectionList;
	
	/// <summary>
	/// Keeps its value across Initial, so a reopened shop first highlights the last tab before
	/// SelectShopMenu("0") moves back to tab 0.
	/// </summary>
	int selected=0;
	
	void Start () {
		SelectionList = new List<GameObject>();
		// An orthographic size is half the view height in world units, so this makes one unit one
		// pixel. For example, a 1080-pixel-high screen gives 540.
		cameraUI.orthographicSize = Screen.height * 0.5F;
		TurnOffCameras();
	}
	
	void Update ()
	{
		if(isStartTimer){
			TimerOutTimer -= Time.deltaTime;
			// The timer is stopped before the alert is shown, so the timeout message appears only
			// once per restore.
			if(TimerOutTimer < 0){
				isStartTimer = false;
				DisplayTimeOutMessage();
				PreloaderObject.SetActive(false);
			}
		}
	}
	
	public void TurnOffCameras(){
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive(false);
		
		if(cameraModel != null){
			cameraModel.gameObject.SetActive(false);	
		}
		
		if(lightRef != null){
			lightRef.enabled = false;	
		}
	}
	
	public void TurnOnCameras(){
		// Hands this shop's UI camera to SceneController before the menus are rebuilt.
		SceneController.Instance.cameraUI = cameraUI;
		
		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);
		if(cameraModel != null){
			cameraModel.gameObject.SetActive(true);	
		}
		
		if(lightRef != null){
			lightRef.enabled = true;	
		}
		
		// Updating display character
		if(this.GetComponent<CharacterCustomize>() != null){
			this.GetComponent<CharacterCustomize>().ShowCharacter();
		}
		
		Initial();
		
		// The cash value is shown as a plain integer string, and Commit is called after setting
		// the text so the sprite font applies it.
		cashDisplayTextRef.text = DataManager.Instance.GetPlayerCash().ToString();
		cashDisplayTextRef.Commit();
	}
	
	public void GoBack(){
		SceneController.Instance.QuitToMainMenu();	
	}
	
	/// <summary>
	/// Back is handled in priority order: an open message of the current menu is cancelled first,
	/// then an open restore frame is closed, and otherwise the shop quits to the main menu.
	/// </summary>
	public void BackButtonPressed(){
		GameObject message = getMessageMenu();
		
		if(message != null && message.activeSelf){
			// Any `selected` outside 0 to 3 matches no case, so nothing is cancelled.
			switch(selected){
			case 0:
				characterSelection.GetComponent<CharacterSelection>().SelectCancel();
			break;
			case 1:
				wardrobeSelection.GetComponent<WardrobeMenu>().SelectCancel();
			break;
			case 2:
				stadiumSelection.GetComponent<StadiumMenu>().SelectCancel();
			break;
			case 3:
				jsPlusSelection.GetComponent<JsPlusMenu>().SelectCancel();
			break;
			}
		}
		else if(restoreFrameRef != null && restoreFrameRef.activeSelf){
			CloseRestoreFrame();
		}
		else {
			GoBack();
		}
	}
	
	/// <summary>
	/// Returns null when `selected` is outside 0 to 3.
	/// </summary>
	private GameObject getMessageMenu(){
		GameObject message= null; 
		
		switch(selected){
		case 0:
			message = characterSelection.GetComponent<CharacterSelection>().messageMenu;
			break;
		case 1:
			message = wardrobeSelection.GetComponent<WardrobeMenu>().messageMenu;
			break;
		case 2:
			message = stadiumSelection.GetComponent<StadiumMenu>().messageMenu;
			break;
		case 3:
			message = jsPlusSelection.GetComponent<JsPlusMenu>().messageMenu;
			break;
		}
		return message;
	}
	
	public void SelectShopMenu(string selectIndex)
	{
		SelectCharacter SC= characterSelection.GetComponent<SelectCharacter>();
		
		// int.Parse throws on a non-numeric string, and ShopOption must have an entry for both the
		// old and the new index.
		int selectedIndex= int.Parse(selectIndex);
		
		ShopOption[selected].DeselectButton();
		ShopOption[selectedIndex].SelectButton();
		
		SwitchPosition(selected,selectedIndex);
		// The wardrobe lock callback is subscribed only while the character tab is shown and is
		// removed on every other tab.
		if(selectedIndex ==0){
			int selectChar= SC.GetCharacterIndexInListById(DataManager.Instance.CharacterDisplay);
			SC.SelectedCharacter(selectChar.ToString());
			SC.OnCharacterCallBack +=DisableBtnCategory;
		}else SC.OnCharacterCallBack -=DisableBtnCategory;
		
		// Updated last, because DeselectButton and SwitchPosition still need the previous index.
		selected =selectedIndex;
	}
	
	void SwitchPosition(int oldValue, int newValue)
	{
		// For example, going from 0 to 2 moves the character menu from (0,0,500) to (20000,0,300)
		// and the stadium menu the other way round.
		GameObject oldGO= SelectionList[oldValue];
		GameObject newGO= SelectionList[newValue];
		
		Vector3 oldPs= oldGO.transform.position;
		
		oldGO.transform.position= newGO.transform.position;
		newGO.transform.position= oldPs;
		
		// The light is on only while the incoming menu is the wardrobe.
		if(newGO.GetComponent<WardrobeMenu>() ){
			if(lightRef != null){
				lightRef.enabled = true;	
			}
			
			newGO.GetComponent<WardrobeMenu>().SetCharacterSelection();
		}else
		{
			if(lightRef != null){
				lightRef.enabled = false;	
			}
		}
		
		if(newGO.GetComponent<StadiumMenu>() ){
			// The stadium menu is reset to category "0" and stadium index 0 each time it becomes
			// current.
			newGO.GetComponent<StadiumMenu>().SelectCategory("0");
			newGO.GetComponent<StadiumMenu>().SetSelectedStadiumIndex(0);
		}
		
		// hack
		if(newGO.GetComponent<CharacterSelection>() ){
			newGO.GetComponent<CharacterSelection>().CallBackFunctionFlag(false);
		}
		if(oldGO.GetComponent<CharacterSelection>() ){
			oldGO.GetComponent<CharacterSelection>().CallBackFunctionFlag(true);
		}
		// end hack
	}
	
	public void Initial()
	{
		// The old character menu's flag is cleared before destruction. Destroy is deferred to the
		// end of the frame, so the old objects still exist while the new ones are created.
		PreloaderObject.SetActive(false);
		CloseRestoreFrame();
		
		ShopOption[selected].SelectButton();
		
		// The menus of an earlier opening make way for the new ones
		if(characterSelection != null){
			characterSelection.GetComponent<CharacterSelection>().CallBackFunctionFlag(false);
		}
		foreach(GameObject menu in SelectionList){
			Destroy(menu);
		}
		// Clearing the list makes the new menus take indices 0 to 3 again.
		SelectionList.Clear();
		
		CreateCharacterSelection();
		CreateWardrobeMenu();
		CreateStadiumMenu();
		CreateJSPlusMenu();
		SelectShopMenu("0");
		
		SelectCharacter SC= characterSelection.GetComponent<SelectCharacter>();
		// Overrides the CharacterDisplay-based selection made inside SelectShopMenu with index 0.
		SC.SelectedCharacter("0");
	}
	
	public void CreateCharacterSelection()
	{
		characterSelection = (GameObject)Instantiate(Resources.Load(characterSelectionPath));
		TranslateManager.Instance.TranslateImageInObject(characterSelection,
			"Shop Character Selection");
		
		// Each menu gets its own slot at x = 0, 10000, 20000 and 30000, and SwitchPosition
		// exchanges these slots.
		characterSelection.transform.position = new Vector3(0,0,500);
		
		characterSelection.transform.parent=this.transform;
		// The scroll system inside the character menu is given the UI camera.
		characterSelection.GetComponentInChildren<ScrollSystem>().cam= cameraUI;
		characterSelection.GetComponent<CharacterSelection>().Initialize(false);
		SelectionList.Add(characterSelection);
	}
	
	public void CreateWardrobeMenu()
	{
		wardrobeSelection = (GameObject)Instantiate(Resources.Load(wardrobeSelectionPath));
		
		wardrobeSelection.transform.position = new Vector3(10000,0,300);
		
		wardrobeSelection.transform.parent=this.transform;
		wardrobeSelection.GetComponentInChildren<WardrobeMenu>().Initialize(false);
		SelectionList.Add(wardrobeSelection);
	}
	
	public void CreateStadiumMenu()
	{
		stadiumSelection = (GameObject)Instantiate(Resources.Load(stadiumSelectionPath));
		
		stadiumSelection.transform.position = new Vector3(20000,0,300);
		
		stadiumSelection.transform.parent=this.transform;
		stadiumSelection.GetComponentInChildren<StadiumMenu>().Initialize(false);
		SelectionList.Add(stadiumSelection);
	}
	
	public void CreateJSPlusMenu()
	{
		jsPlusSelection = (GameObject)Instantiate(Resources.Load(jsPlusSelectionPath));
		
		jsPlusSelection.transform.position = new Vector3(30000,0,300);
		
		jsPlusSelection.transform.parent=this.transform;
		jsPlusSelection.GetComponentInChildren<JsPlusMenu>().Initialize(false);
		SelectionList.Add(jsPlusSelection);
	}
	
	/// <summary>
	/// Only "wardrobe" is handled. When show is true the tab returns to its deselected state and
	/// its "lock" child is hidden; when false the tab is disabled and the lock is shown. The tab
	/// needs a child named "lock".
	/// </summary>
	private void DisableBtnCategory(string typeName, bool show){
		
		switch(typeName){

			case "wardrobe":
				if(show){
					wardrobeTab.DeselectButton();
					wardrobeTab.transform.FindChild("lock").gameObject.SetActive(false);
				}
				else {
					wardrobeTab.DisableButton();
					wardrobeTab.transform.FindChild("lock").gameObject.SetActive(true);
				}
				break;
		}
	}
	
	public void ClickOnRestoreButton(){
    	restoreFrameRef.SetActive(true);
		
		// Translate Text
		TranslateManager.Instance.TranslateTextInObject(restoreFrameRef);
	}
	public void CloseRestoreFrame(){
		restoreFrameRef.SetActive(false);
	}
	
	/// <summary>
	/// The frame is closed, the preloader shown and the timer started before the restore request,
	/// so a response that never arrives still ends in the timeout message.
	/// </summary>
	public void RestoreInAppPurchases(){
		CloseRestoreFrame();
		
		PreloaderObject.SetActive(true);
		// Translate Preloader's text
		TranslateManager.Instance.TranslateGeneralTextInObject(PreloaderObject);
		
		TimerOutTimer= DefaultTimer;
		isStartTimer= true;
		
		Debug.Log("Restoring In App Item");
		
		InAppPurchaseManager.Instance.RestoreGoogleInAppItem(OnGoogleRestoreInAppComplete);
	}
	
	/// <summary>
	/// When the restore succeeds, each purchased productId is compared with the InAppId of every
	/// character item. A match unlocks the character whose id is parsed from ItemValue. A success
	/// with an empty list unlocks nothing.
	/// </summary>
	void OnGoogleRestoreInAppComplete(bool isSuccessful, List<GooglePurchase> purchasedList){
		Debug.Log("Restore Google In App Completed");

		isStartTimer= false;
		// With isStartTimer false, Update ignores the timer, so a late timeout cannot fire after
		// this.
		TimerOutTimer= 0;
    	PreloaderObject.SetActive(false);
		
		if(isSuccessful && purchasedList.Count != 0){
			// Use for unlocking the character back...
			// Get all Character's ID's in purchased list.
			InAppItemData[] items = InAppPurchaseManager.Instance.GetComponent<InAppItemDatabase>().GetInAppItemDataListByCategory(InAppItemData.CategoryType.CHARACTER);
			foreach(GooglePurchase purchased in purchasedList){
				foreach(InAppItemData item in items){
					if(item.InAppId == purchased.productId){
						// Unlock the specific character
						DataManager.Instance.UnlockCharacter(int.Parse(item.ItemValue));
						
						if(characterSelection != null){
							characterSelection.GetComponent<CharacterSelection>().UpdateInfo();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Called from Update once the countdown drops below zero, just before the preloader is hidden.
	/// </summary>
	private void DisplayTimeOutMessage(){
		Debug.Log("Show Request timer out error");
		EtceteraAndroid.showAlert("Notice", // Title
		                          "Request time out. Please try again later.", // call-out
		                          "OK" // button text
		);
	}
}
