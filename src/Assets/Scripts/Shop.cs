/*
 * Shop screen controller whose cameras and optional light are switched on and off together.
 * TurnOnCameras also starts the scroll list under the name ItemList, shows the player's cash from
 * DataManager and logs the position and render camera of the scene objects named prev and next.
 * Confirm moves on to the shop list mode.
 */
using UnityEngine;

public class Shop : MonoBehaviour {
	public Camera cameraMain;
	public Camera cameraUI;
	public ScrollSystem ScrollSystemRef;
	public Light lightRef;
	public exSpriteFont cashDisplayTextRef;
	// Use this for initialization
	
	public void Start () {
		// One world unit per pixel vertically, as on the other screens.
		cameraUI.orthographicSize = Screen.height * 0.5F;
		TurnOffCameras();
	}
	
	public void TurnOnCameras(){
		SceneController.Instance.cameraUI = cameraUI;
		
		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);
		
		if(ScrollSystemRef != null){
			ScrollSystemRef.Initiate("ItemList");
		}
		
		if(lightRef != null){
			lightRef.enabled = true;	
		}
		
		SetStartingAmount(DataManager.Instance.GetPlayerCash());
		
		// GameObject.Find only returns active objects with that name, so either object may be
		// missing; in that case a message is logged and nothing fails.
		GameObject prev = GameObject.Find("prev");
		if(prev != null){
			Debug.Log("--- prev pos = "+ prev.transform.position +" : "+ prev.GetComponent<exSprite>().renderCamera);	
		}
		else {
			Debug.Log("--- cannot find prev ---");
		}
		
		GameObject next = GameObject.Find("next");
		if(next != null){
			Debug.Log("--- next pos = "+ next.transform.position +" : "+ next.GetComponent<exSprite>().renderCamera);	
		}
		else {
			Debug.Log("--- cannot find next ---");
		}
	}
	
	public void TurnOffCameras(){
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive(false);
		
		if(lightRef != null){
			lightRef.enabled = false;	
		}
	}
	
	public void Confirm(){
		SceneController.Instance.SelectGameMode(SceneController.GameMode.SHOPLIST);
	}
	
	public void GoBack(){
		SceneController.Instance.GoBackToPreviousScene();	
	}
	
	public void SetStartingAmount(int startingAmount){
		cashDisplayTextRef.text = startingAmount.ToString();
	}
}
