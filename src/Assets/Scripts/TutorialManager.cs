/*
 * Paged tutorial overlay that Start hides on the KLSG platform. CallTutorial shows it, translates
 * its images through the "Tutorial Menu" entry, turns on the helper objects, hides every page and
 * shows page 1. PrevPage and NextPage wrap within 1..tutorialPageList.Length, and setImage hides
 * the page shown before.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	public string renderingLayerName;
	public GameObject[] activatedObjectList;
	public GameObject[] tutorialPageList;
	public bool needToDestroy;
	/// <summary>
	/// One-based page number; setImage subtracts one to index the array.
	/// </summary>
	private int pageIndex = 1;
	private GameObject currentTutorialPage;

	void Start ()
	{
		if(SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.KLSG)
		{
			gameObject.SetActive(false);
		}
	}
	public GameObject CallTutorial ()
	{
		gameObject.SetActive (true);
		TranslateManager.Instance.TranslateImageInObject (this.gameObject, "Tutorial Menu");
		
		foreach (GameObject g in activatedObjectList) {
			g.SetActive (true);
		}

		foreach (GameObject g in tutorialPageList) {
			g.SetActive (false);
		}	
		
		pageIndex = 1;
		setImage (1);
		return this.gameObject;	
	}

	public void CloseTutorial ()
	{

		// With needToDestroy set, closing is handed to SceneController instead of deactivating
		// this object.
		if (!needToDestroy) {
			gameObject.SetActiveRecursively (false);
		} 
		else {
			SceneController.Instance.HideTutorialMenu();
		}
	}

	public void PrevPage ()
	{
		pageIndex--;
		// With four pages, going back from page 1 lands on page 4.
		pageIndex = pageIndex < 1 ? tutorialPageList.Length : pageIndex;	
		setImage (pageIndex);	
	}

	public void NextPage ()
	{
		pageIndex++;
		pageIndex = pageIndex > tutorialPageList.Length ? 1 : pageIndex;
		setImage (pageIndex);		 
	}

	void setImage (int index)
	{		

		if (currentTutorialPage != null) {
			currentTutorialPage.SetActive(false);
		}
		// An empty page list throws here.
		currentTutorialPage = tutorialPageList[index - 1];
		currentTutorialPage.SetActive (true);

	}
	
	void OnDestroy ()
	{
		
	}

}
