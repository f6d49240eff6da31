using UnityEngine;

public class CategorySelection : MonoBehaviour {

	public ScrollSystem scrollSystemRef;

	// Use this for initialization
	void Start () {
		// callCategory runs on every scroll update.
		scrollSystemRef.OnUpdateCallbackFunctions+=callCategory;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void callCategory(string name){
		GameObject itemShopScene = GameObject.Find("Scene_ItemShop");
		if(itemShopScene != null){

		}
	}

	public void GoBackCharacterSelection(){
		SceneController.Instance.GoBackToPreviousScene();
	}

}
