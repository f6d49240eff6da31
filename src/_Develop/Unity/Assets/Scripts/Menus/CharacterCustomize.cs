/*
 * Shows one unlocked character model in a menu, lets the user step through the unlocked characters
 * and lets them spin the model by dragging. Awake loads the unlocked ID list and calls
 * ShowCharacter. ShowCharacter reads the displayed ID from DataManager.CharacterDisplay, destroys
 * the old model, sets the name label and calls InitializeCharacter. InitializeCharacter builds the
 * new model, sets its parts, idle animation and saved equipment. NextCharacter and PrevCharacter
 * wrap the index, write the chosen ID back to CharacterDisplay and rebuild the model.
 * currentRotation carries the last drag angle over to each newly built model.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCustomize : MonoBehaviour {

	public exSpriteFont avatarName;

	private List<int> characterIdList;
	private Transform playerCharacterTransform;
	public Vector3 playerPosition = new Vector3(0.0f, -270.0f, 100.0f);
	/// <summary>
	/// Position of the displayed ID within characterIdList. It is -1 when FindIndex finds no match;
	/// NextCharacter then moves it to 0, and PrevCharacter moves it to Count-1.
	/// </summary>
	int playerIndex;
	public float rotationAreaRate = 0.3f;
	private Vector3 prevMousePos = new Vector3();
	private Vector3 currentRotation = new Vector3(0f, 180f, 0f);
	/// <summary>
	/// While true, the next drag frame records the starting mouse position and model angle;
	/// OnMouseUp sets it back to true.
	/// </summary>
	private bool click = true;
	private Vector3 characterPrevEulerAngles = Vector3.zero;
	private bool isReadyToProcess;

	private float swipeDistance;
	private float dragAngle;
	
	public void Awake()
	{
		CharacterManager.GetInstance();
		characterIdList = DataManager.Instance.GetCurrentUnlockedCharacterIDList();
		ShowCharacter();
	}

	#region Update

	void Update() {
		if (!isReadyToProcess) {
			return;
		}
	}
	#endregion Update

	public void Initialize(){
		// Restores the starting 180-degree facing; a model must already exist.
		playerCharacterTransform.transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
	}

	public void InitializeCharacter(int showCharacter){
		playerCharacterTransform = CharacterManager.Instance.CreateNewCharacter(CharacterDatabase.Instance, showCharacter, false);
		playerCharacterTransform.parent = transform;

		playerCharacterTransform.transform.localScale = (Vector3.one * 300);
		playerCharacterTransform.transform.localPosition= playerPosition;
		playerCharacterTransform.transform.localEulerAngles = currentRotation;

		// The root model object itself is not relabelled, only its descendants.
		ChangeLayersRecursively(playerCharacterTransform, "Model");
		
		CharacterPartController playerCharacterPartController = playerCharacterTransform.GetComponentInChildren<CharacterPartController>();
		playerCharacterPartController.HideParts(new CharacterPartController.CharacterPart[]{ 
			CharacterPartController.CharacterPart.Bag,
			CharacterPartController.CharacterPart.Bottle,
			CharacterPartController.CharacterPart.Towel
		});
		playerCharacterPartController.ShowRacquetGroup(CharacterPartController.RacketGroup.Racket_Hand_Group);
		
		PlayPlayerCharacterAnimation("shop_idle", true, WrapMode.Loop);

		// Must run after CharacterDisplay holds the shown ID, since the predicate compares against
		// it.
		playerIndex = characterIdList.FindIndex(FindCharacterTypeIndex);
		isReadyToProcess = true;

		Debug.Log("update character");
		// The purchased data is stored on DataManager first, because the equipped-part lookup
		// takes it as input.
		DataManager.Instance.itemsPurchasedData = DataManager.Instance.GetCharacterItemsPurchasedData(showCharacter);
		CharacterPartController.CharacterPartData savedEquippedPartData = DataManager.Instance.GetCharacterEquippedPartData(showCharacter, DataManager.Instance.itemsPurchasedData);
		playerCharacterPartController.UpdateAllParts(savedEquippedPartData, false);
	}

	/// <summary>
	/// Walks the hierarchy depth-first and assigns the layer to every descendant of obj, but not to
	/// obj.
	/// </summary>
	private void ChangeLayersRecursively(Transform obj, string layerName)
	{
		foreach (Transform child in obj) {
			child.gameObject.layer = LayerMask.NameToLayer(layerName);
			ChangeLayersRecursively(child, layerName);
		}
	}
	
	public void NextCharacter()
	{
		playerIndex ++;
		// With 3 characters, index 2 becomes 3, which is over 2, so it wraps to 0.
		if(playerIndex > characterIdList.Count-1){
			playerIndex=0;
		}
		SaveSelectedAvatar(playerIndex);
	}

	public void PrevCharacter(){
		playerIndex --;
		if(playerIndex < 0){
			playerIndex=characterIdList.Count-1;
		}
		SaveSelectedAvatar(playerIndex);
	}
	
	private void SaveSelectedAvatar(int avatarIndex) {
		DataManager.Instance.CharacterDisplay = characterIdList[avatarIndex];
		ShowCharacter();
	}

	public void ShowCharacter(){
		int showCharacter = DataManager.Instance.CharacterDisplay;

		// The old model is removed before the replacement is created, so only the new transform is
		// tracked.
		if(playerCharacterTransform != null){
			Destroy(playerCharacterTransform.gameObject);
		}
		
		if(avatarName != null){
			avatarName.text = CharacterDatabase.Instance.GetCharacterDataByID(showCharacter).characterName;
		}

		InitializeCharacter(showCharacter);
	}

	private bool FindCharacterTypeIndex(int type)
	{
		if (type == DataManager.Instance.CharacterDisplay) {
			return true;
		} else {
			return false;
		}
	}

	public GameObject GetAvatarGameObject() {
		return playerCharacterTransform.gameObject;
	}

	private void PlayPlayerCharacterAnimation(string animationName, bool withBag, WrapMode animationWrapMode = WrapMode.Once) {
		CharacterPartController playerCharacterPartController = playerCharacterTransform.GetComponentInChildren<CharacterPartController>();
		CharacterAnimation characterAnimation = playerCharacterTransform.GetComponentInChildren<CharacterAnimation>();
		// If no CharacterAnimation is found, the model stays unanimated. The bag clip plays only
		// when the bag part is present.
		if(characterAnimation != null){
			//Head
			PlayCharacterPartAnimation(characterAnimation.headAnimationRef, animationName, animationWrapMode);
			//Body
			PlayCharacterPartAnimation(characterAnimation.bodyAnimationRef, animationName, animationWrapMode);
			//Bag
			if (true == playerCharacterPartController.HasPart(CharacterPartController.CharacterPart.Bag)) {
				PlayCharacterPartAnimation(characterAnimation.bagAnimationRef, animationName, animationWrapMode);
			}
		}
	}

	private void PlayCharacterPartAnimation(Animation partAnimationComponent, string animationName, WrapMode animationWrapMode = WrapMode.Once) {
		// A part without the named clip is left untouched.
		if(partAnimationComponent.GetClip(animationName) != null){
			partAnimationComponent.Stop();
			partAnimationComponent.wrapMode = animationWrapMode;
			partAnimationComponent.Play(animationName);
		}
	}

	private void OnMouseDrag(){
		if (click)
		{
			prevMousePos = Input.mousePosition;
			characterPrevEulerAngles = playerCharacterTransform.transform.eulerAngles;
			click = false;
		}
		swipeDistance = prevMousePos.x - Input.mousePosition.x;
		// Dragging across Screen.width * rotationAreaRate pixels gives a full turn. On a
		// 1000-pixel screen at 0.3, moving 150 pixels left gives swipeDistance 150, which turns
		// the model 180 degrees from its angle at drag start.
		dragAngle = (swipeDistance / (Screen.width * rotationAreaRate))*360;
		Vector3 rotValue = playerCharacterTransform.transform.eulerAngles;
		rotValue.y = dragAngle + characterPrevEulerAngles.y;
		playerCharacterTransform.transform.eulerAngles = rotValue;
		// Saved so the next model built by InitializeCharacter starts at the same facing.
		currentRotation = playerCharacterTransform.transform.eulerAngles;
	}

	private void OnMouseUp()
	{
		click = true;
	}
}
