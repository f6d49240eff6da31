/*
 * Shows and hides the item shop's main, UI and optional perspective cameras together.
 * TurnOnCameras also hands the UI camera to SceneController and starts the scroll list for
 * "ItemList", while Confirm and GoBack pass navigation to SceneController.
 */
using UnityEngine;

public class ItemShop : MonoBehaviour 
{
	public Camera cameraMain;	
	public Camera cameraUI;
    public Camera cameraPerspect;
    public ScrollSystem ScrollSystemRef;
	
	public void Start()
	{
		// Half the screen height as orthographic size makes one world unit match one pixel, e.g.
		// 1080 px gives 540.
		cameraUI.orthographicSize = Screen.height * 0.5f;
		// The shop stays hidden until TurnOnCameras is called.
		TurnOffCameras();
	}

	public void TurnOnCameras()
	{
        SceneController.Instance.cameraUI = cameraUI;

		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);
        if (cameraPerspect != null)
        {
            cameraPerspect.gameObject.SetActive(true);
        }

        if (ScrollSystemRef != null)
        {
            ScrollSystemRef.Initiate("ItemList");
        }
	}
	
	public void TurnOffCameras()
	{
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive(false);
        if (cameraPerspect != null)
        {
            cameraPerspect.gameObject.SetActive(false);
        }
	}

	public void Confirm ()
	{
		SceneController.Instance.SelectGameMode(SceneController.GameMode.ITEMSHOP);
	}
	
	public void GoBack ()
	{
		SceneController.Instance.GoBackToPreviousScene();
	}
}
