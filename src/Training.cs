/*
 * Runs the training selection screen. It owns a main camera and a UI camera that stay off until
 * TurnOnCameras is called, which then sets up the scroll list and swaps each entry's sprite to
 * match the saved training progress.
 */
using UnityEngine;
using System.Collections.Generic;

public class Training : MonoBehaviour
{
    public Camera cameraMain;
    public Camera cameraUI;

	public ScrollSystem ScrollSystemRef;
	public ButtonEvent confirm;
	List<GameObject> listOfTraining;

	// Use this for initialization
	void Start()
	{
		// Orthographic size is half the viewport height in world units, so this gives one world
		// unit per screen pixel.
		cameraUI.orthographicSize = Screen.height * 0.5f;
		TurnOffCameras();
						
		if (ScrollSystemRef != null)
		{
			listOfTraining = ScrollSystemRef.GetAllObjectsInList();
		}
	}
	
	// Update is called once per frame
	void Update()
	{

	}

	public void TurnOnCameras()
    {
        // Registers this screen's UI camera with SceneController before activating it.
        SceneController.Instance.cameraUI = cameraUI;
        // turn on Gameobject NOTE must be here
        cameraMain.gameObject.SetActive(true);
        cameraUI.gameObject.SetActive(true);

		if (ScrollSystemRef != null)
		{
			ScrollSystemRef.Initiate("PlayerList");
			// UpdateTrainButton is added to the scroll system's update callback on every call.
			ScrollSystemRef.OnUpdateCallbackFunctions += UpdateTrainButton;

			ChangeImageTex();
		}
	}

    public void TurnOffCameras()
    {
        cameraMain.gameObject.SetActive(false);
        cameraUI.gameObject.SetActive(false);
    }

    public void GoBack()
    {
        SceneController.Instance.GoBackToPreviousScene();
    }
    
    public void ChangeImageTex()
    {
        if (listOfTraining != null)
        {
            // Progress is a '|'-separated PlayerPrefs string read by item position. For example,
            // 'True|False' flags the second entry, whose name then has 'undone' replaced by
            // 'done'. Entries beyond the saved list keep their own name.
            string[] trainingProgress = PlayerPrefs.GetString("TrainingProgress").Split('|');
            for (int i = 0; i < listOfTraining.Count; i++)
            {
                string imageName = listOfTraining[i].name;
                if (i < trainingProgress.Length && trainingProgress[i] == "False")
                    imageName = imageName.Replace("undone", "done");
                exSprite sprite = listOfTraining[i].GetComponent<exSprite>();
                // The sprite is looked up by name in the atlas it already uses.
                sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(imageName), false);
            }
        }
    }

	public void UpdateTrainButton(string functionName)
	{
	}
}
