/*
 * Loading screen: TurnOnCameras frees unused assets, shows a random tutorial page, enables both
 * cameras, translates its images and starts a coroutine that lights the loading dots one after
 * another. TurnOffCameras hides all of this and clears the shared isLoading flag, which also ends
 * the dot loop.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{

	public Camera cameraMain;

	public Camera cameraUI;

	public string renderingLayerName;

	public Renderer tutorialPageRenderer;

	public Texture2D[] tutorialPageList;
	
	public GameObject[] loadingDotList;

	public float dotDelayTime = 0.1f;
	
	private bool isLoading;

	public void Start ()
	{

		cameraUI.orthographicSize = Screen.height * 0.5f;
		TurnOffCameras ();

	}
	
	public void TurnOnCameras ()
	{

		SceneController.Instance.cameraUI = cameraUI;
		
		Resources.UnloadUnusedAssets();
		
		// Random.Range with int arguments excludes the maximum, so the page number is 1 to 4.
		SceneController.Instance.ShowTutorialPage(renderingLayerName, transform, Random.Range(1, 5));

		cameraMain.gameObject.SetActive (true);
		
		cameraUI.gameObject.SetActive (true);
		
		TranslateManager.Instance.TranslateImageInObject (gameObject, "Loading Screen");
		
		isLoading = true;
		
		// Stopping first keeps a repeated call from running two dot loops at once.
		StopCoroutine ("RunLoadingDots");
		StartCoroutine ("RunLoadingDots");

	}
	
	public void TurnOffCameras ()
	{
		
		cameraMain.gameObject.SetActive (false);
		cameraUI.gameObject.SetActive (false);

		SceneController.Instance.HideTutorialPage();
		
		isLoading = false;
		StopCoroutine ("RunLoadingDots");

	}
	
	IEnumerator RunLoadingDots ()
	{
		
		int listLength = loadingDotList.Length;
		
		int i = 0;
		
		while (isLoading)
		{
			
			HideAllDots ();
			
			yield return new WaitForSeconds (dotDelayTime);
			
			i = 0;
			
			while (i < listLength)
			{
				
				loadingDotList [i].SetActive (true);
				yield return new WaitForSeconds (dotDelayTime);
				i++;
				
			}		
			
		}
		
		isLoading = false;
		
	}
	
	void HideAllDots ()
	{
		
		foreach (GameObject obj in loadingDotList)
		{
			
			obj.SetActive (false);
			
		}
		
	}
}
