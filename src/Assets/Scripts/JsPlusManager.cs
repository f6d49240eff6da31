/*
 * Tracks the single bonus item carried into a game and applies its effects during play. CheckItem
 * reads the carried item for a game index, clears the count and flags, and swaps the slot sprite.
 * Gameplay then queries CheckSupershot, UseStaminaItem and UseTriplePoint, and spends shots
 * through UseSupershotItem. An injury halts play, plays a cutscene, then opens an alert offering
 * to use or buy a medical kit. ComfirmUse consumes or buys it and plays the recovery cutscene,
 * which starts a new round and restores play.
 */
using UnityEngine;
using System.Collections;

public class JsPlusManager : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; any later copy destroys its own game object in Awake.
	/// </summary>
	public static JsPlusManager Instance { get; private set; }

	public exSpriteFont frameText;
	public exSpriteFont textDescription;
	public exSpriteFont amount;
	public exSprite jsPlusItemImage;

	public GameObject JCashDisplayObj;
	public GameObject AlertMenu;

	private ItemDatabase.JsPlusItemType ItemType;
	/// <summary>
	/// Uses left for the carried item: ten for supershot, one for the other items, zero for an
	/// empty slot.
	/// </summary>
	private int jsPlusItemHoldCount;
	private bool haveMedicKit;
	private bool holdMultiPoint;

	private void Awake () {
		if (Instance) {
			Destroy(this.gameObject);
			return;
		}
		Instance = this;

		// The alert panel is the parent of frameText, so hiding it keeps the alert closed until an
		// injury occurs.
		frameText.transform.parent.gameObject.SetActive (false);
	}

	private void Update () {
	
	}

	public void CheckItem(int games)
	{
		ItemType =	DataManager.Instance.ItemCarryed[games];
		// Count and flags are cleared first so nothing from the previous game's item carries over.
		jsPlusItemHoldCount = 0;
		holdMultiPoint = false;
		haveMedicKit = false;
		amount.gameObject.SetActive (false);
		
		switch (ItemType) {
		case ItemDatabase.JsPlusItemType.ENERGY_DRINK:
			ChangeJSPlusItem("js_energy_select");
			jsPlusItemHoldCount = 1;
			break;
			
		case ItemDatabase.JsPlusItemType.SUPERSHOT:
			ChangeJSPlusItem("js_super_select");
			jsPlusItemHoldCount = 10;
			// Only supershot shows a counter label, e.g. " X 10".
			amount.text = " X " + jsPlusItemHoldCount.ToString();
			amount.gameObject.SetActive (true);
			break;
			
		case ItemDatabase.JsPlusItemType.MEDICAL_KIT:
			haveMedicKit = true;
			jsPlusItemHoldCount = 1;
			ChangeJSPlusItem("js_medical_select");
			break;
			
		case ItemDatabase.JsPlusItemType.MULTIPLE_POINTS:
			holdMultiPoint = true;
			jsPlusItemHoldCount = 1;
			ChangeJSPlusItem("js_3X_select");
			break;
			
		default:
			jsPlusItemHoldCount = 0;
			ChangeJSPlusItem("js_newSlot");
			Debug.Log(ItemType + "   default");
			break;
		}
	}

	
	public bool CheckSupershot()
	{
		if (ItemType == ItemDatabase.JsPlusItemType.SUPERSHOT && jsPlusItemHoldCount > 0) {
			return true;
		}
		return false;
	}
	
	public void UseSupershotItem()
	{
		// use 1 shot and -- to displayed number
		if (ItemType == ItemDatabase.JsPlusItemType.SUPERSHOT){
			// Each shot lowers the count and label, e.g. 10 to 9 shows " X 9"; at zero the sprite
			// reverts to the empty slot and ItemType becomes NONE, so CheckSupershot returns false
			// afterwards.
			jsPlusItemHoldCount -- ;
			amount.text = " X " + jsPlusItemHoldCount.ToString();
			if(jsPlusItemHoldCount == 0){
			ChangeJSPlusItem("js_newSlot");
			amount.text = string.Empty;
			ItemType = ItemDatabase.JsPlusItemType.NONE;
			}
		}
		
	}

	public bool UseStaminaItem()
	{
		// Only reports whether an energy drink is carried; the count is left unchanged.
		if(ItemType == ItemDatabase.JsPlusItemType.ENERGY_DRINK){
			return true;
		}
		return false;
	}
	
	public int UseTriplePoint()
	{
		// Score multiplier: 3 while the multiple-points item is held, otherwise 1.
		if (holdMultiPoint)
		{
			return 3;
		}
		return 1;
	}
	
	public void TriggerInjuryScene () {
		StartCoroutine (TriggerInjurySceneCoroutine ());
	}

	private void CheckMedicKit()
	{
		frameText.transform.parent.gameObject.SetActive (true);
		frameText.text = "ALERT";
		
		if(haveMedicKit)
		{
			textDescription.text = "Player have gotten injured. \nDo you want to use the Medical Kit?";
			Debug.Log("want to use++++++++++");
		}else
		{
			// Without a kit, the J-CASH display is shown alongside the buy prompt.
			JCashDisplayObj.SetActive(true);
			textDescription.text = "Player have gotten injured. \nDo you want to buy the Medical Kit?";
			Debug.Log("buy or lose ++++++++");
		}
		// Runs after the text is set so the newly assigned strings are translated.
		TranslateManager.Instance.TranslateTextInObject (AlertMenu);
	}
	
	public void ComfirmUse(){
		
		//if the user need to buy it, a J-CASH display will be showed up, or player can only use the medical kit.
		if(haveMedicKit)
		{
			haveMedicKit = false;
			ChangeJSPlusItem("js_newSlot");
			ItemType = ItemDatabase.JsPlusItemType.NONE;
		}else
		{
			// Charges twice the listed price of item uni_2 through the PurchasingScript on this
			// game object.
			gameObject.GetComponent<PurchasingScript>().Purchase(ItemDatabase.Instance.GetJsPlusItemPrice ("uni_2") * 2, null, false);
			FlurryLogManager.Instance.LogPurchaseJSPlusItem(ItemDatabase.Instance.GetJsPlusCategoryNameByItemID("uni_2"),
			                                                "uni_2",
			                                                ItemDatabase.Instance.GetJsPlusItemAmount("uni_2"),
			                                                true);
			JCashDisplayObj.SetActive(false);
		}
		
		frameText.transform.parent.gameObject.SetActive (false);
		
		
		//aftr item is being used, show this message.
		StartCoroutine(TriggerRecoverSceneCoroutine());
	}
	
	public void ChangeJSPlusItem (string name) {
		Debug.Log(name);
		// Looks up the sprite index by name in the image's current atlas, then commits so the
		// change is shown.
		jsPlusItemImage.SetSprite (jsPlusItemImage.atlas, jsPlusItemImage.atlas.GetIndexByName (name), false);
		jsPlusItemImage.Commit ();
	}
	
	private IEnumerator TriggerInjurySceneCoroutine () {
		// Gameplay, AI actions, input and movement stay stopped until ComfirmUse runs the recovery
		// coroutine.
		GameManager.Instance.ToggleGamePlay (false);
		GameManager.Instance.CancelAIAction ();
		
		InputManager.Instance.SetIsPlayerInputEnabled (false);
		GameManager.Instance.playerCharacter.DisableMovement ();
		
		// Waits for the injury cutscene to finish before opening the alert.
		yield return StartCoroutine (CutsceneManager.Instance.PlayCutscene (CutsceneManager.Cutscene.Injury_Trigger));
		
		CheckMedicKit();
	}
	
	private IEnumerator TriggerRecoverSceneCoroutine () {
		
		yield return StartCoroutine (CutsceneManager.Instance.PlayCutscene (CutsceneManager.Cutscene.Injury_Recover));
		
		// Restarts the round, then re-enables what the injury coroutine disabled.
		GameManager.Instance.StartNewRound (GameManager.Instance.playerCharacter);
		GameManager.Instance.ToggleGamePlay (true);
		InputManager.Instance.SetIsPlayerInputEnabled (true);
		GameManager.Instance.playerCharacter.EnableMovement ();
	}

	public int GetItemHoldValue(){
		return jsPlusItemHoldCount;
	}

	public void SetItemHoldValue(int values){
		// Overwrites the count without changing ItemType, the sprite or the label.
		jsPlusItemHoldCount = values;
	}
}
