/*
 * Runs a training selection menu: the first click on a button moves a highlight marker onto it and
 * relabels the text, and a second click on the same button starts training.
 */
using UnityEngine;

public class TrainMenu : MonoBehaviour 
{
	public GameObject selectTrain;
	public exSpriteFont trainingTypeText;
	public int trainingIndex;

	// Use this for initialization
	void Start ()
	{
		trainingTypeText.text = "Move";
	}
	
	public void SelectTraining(object obj) 
	{
		// The argument is expected as "buttonName-index", e.g. "Btn-3" gives button Btn and index
		// 3.
		string [] splitResult = obj.ToString().Split('-');
		Vector3 uiBtnPos = GameObject.Find(splitResult[0]).transform.position;
		trainingIndex = int.Parse(splitResult[1]);

		// Only x and y are compared because the marker sits 10 units off on z.
		if (selectTrain.transform.position.x == uiBtnPos.x && selectTrain.transform.position.y == uiBtnPos.y)
		{
			CallTrainingScene();
		}
		else
		{
			selectTrain.transform.position = uiBtnPos + new Vector3(0, 0, -10);
			trainingTypeText.text = TranslateManager.Instance.TranslateSelectedTextOnly(splitResult[0], 1);
		}
	}
	
	public void CallTrainingScene()
	{
		// An unset or negative index falls back to 1.
		if (trainingIndex <= 0)
		{
			trainingIndex = 1;
		}
		
		DataManager.Instance.SelectTraining = trainingIndex;
		DataManager.Instance.SetCurrentGameMode(DataManager.GameMode.TRAINING);
		SceneController.Instance.SelectGameMode(SceneController.GameMode.TRAINING);
	}
}	
