/*
 * Shop list screen that switches its cameras, its optional perspective camera and its light
 * together, shows the player's cash and the current category, and lets the user cycle through
 * categories. The selection is stored in DataManager.CurrentSelectedCategory. NextCategory and
 * PreviousCategory change it and then call UpdateSelectedCategoryInfo to redraw the name and icon.
 */
using UnityEngine;

public class ShopList : MonoBehaviour {
	public Camera cameraMain;
	public Camera cameraUI,cameraPerspect;
	public ScrollSystem ScrollSystemRef;
	public Light lightRef;
	public exSpriteFont cashDisplayTextRef;
	public exSprite categoryTexture;
	public exSpriteFont categoryName;
	public exAtlas categoryTextureAtlas;
	// Use this for initialization
	
	public void Start () {
		cameraUI.orthographicSize = Screen.height * 0.5F;
		TurnOffCameras();
	}
	
	public void TurnOnCameras(){
		SceneController.Instance.cameraUI = cameraUI;
		
		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);
		
		if(cameraPerspect != null){
			cameraPerspect.gameObject.SetActive(true);	
		}
		
		if(lightRef != null){
			lightRef.enabled = true;	
		}
		
		// Updating display character
		if(this.GetComponent<CharacterCustomize>() != null){
			this.GetComponent<CharacterCustomize>().ShowCharacter();
		}
		
		SetStartingAmount(DataManager.Instance.GetPlayerCash());
		
		// Category info is drawn only when a name label is assigned, because
		// UpdateSelectedCategoryInfo writes to it.
		if(categoryName != null){
			UpdateSelectedCategoryInfo();
		}
	}
	
	public void TurnOffCameras(){
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive(false);
		
		if(cameraPerspect != null){
			cameraPerspect.gameObject.SetActive(false);	
		}
		
		if(lightRef != null){
			lightRef.enabled = false;	
		}
	}
	
	public void Confirm(){
		SceneController.Instance.SelectGameMode(SceneController.GameMode.ITEMSHOP);
	}
	
	public void GoBack(){
		SceneController.Instance.GoBackToPreviousScene();	
	}
	
	public void SetStartingAmount(int startingAmount){
		cashDisplayTextRef.text = startingAmount.ToString();
	}
	
	public void UpdateSelectedCategoryInfo(){
		ItemDatabase.CategoryData category = DataManager.Instance.CurrentSelectedCategory;
		categoryName.text = category.categoryName;
		categoryTexture.SetSprite(
			categoryTextureAtlas, 
			categoryTextureAtlas.GetIndexByName(category.categoryItemType.ToString()),false
		);
	}
	
	public void NextCategory(){
		// category should increment accordingly
		System.Collections.Generic.List<ItemDatabase.CategoryData> list = ItemDatabase.Instance.GetVisibleCategoryList();
		
		// IndexOf gives -1 when the current category is not in the list, so the first step lands
		// on index 0.
		int startingIndex = list.IndexOf(DataManager.Instance.CurrentSelectedCategory);
		ItemDatabase.CategoryData selectedCategory;
		int count = startingIndex;
		// Categories whose isVisible is false are skipped. If every other one is hidden, the loop
		// stops back at the starting index and keeps the current category.
		do {
			// Wraps forward: with 4 categories and index 3, (3+1)%4 gives 0.
			count = (count+1)%list.Count;
			selectedCategory = list[count];
		} while(!selectedCategory.isVisible && count != startingIndex); // Avoid infinite loop
		
		DataManager.Instance.CurrentSelectedCategory = selectedCategory;
		
		UpdateSelectedCategoryInfo();
	}
	
	public void PreviousCategory(){
		// category should decrement accordingly
		System.Collections.Generic.List<ItemDatabase.CategoryData> list = ItemDatabase.Instance.GetVisibleCategoryList();
		
		int startingIndex = list.IndexOf(DataManager.Instance.CurrentSelectedCategory);
		ItemDatabase.CategoryData selectedCategory;
		int count = startingIndex;
		do {
			count--;
			// Adding the count turns -1 into the last index: with 4 categories, index 0 steps to
			// -1 and then to 3.
			if(count<0){
				count+=list.Count;	
			}
			count = count % list.Count;
			
			selectedCategory = list[count];
		} while(!selectedCategory.isVisible && count != startingIndex); // Avoid infinite loop
		
		DataManager.Instance.CurrentSelectedCategory = selectedCategory;
		
		UpdateSelectedCategoryInfo();
	}
}
