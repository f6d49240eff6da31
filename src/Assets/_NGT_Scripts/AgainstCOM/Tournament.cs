/*
 * Drives the tournament setup screen. Start sizes the UI camera and hides the screen.
 * TurnOnCameras registers the UI camera, opens the continue prompt only when a tournament is in
 * progress, shows both cameras and initializes the setup menu. Confirm copies the tournament's
 * winning score and games into DataManager before switching to the chart. BackButtonPressed closes
 * the continue prompt first, then the selection layer, and only then leaves the scene.
 */
using UnityEngine;

public class Tournament : MonoBehaviour 
{
	#region Variables
	public Camera cameraMain;
	public Camera cameraUI;
	
	public TournamentSetUp tournamentSetUpRef;
	public exSpriteFont tournamentTitleRef;
	public exSpriteFont tournamentRewardRef;
	
	DataManager.TournamentInfo selectedTournamentInfo;
	#endregion
	#region Virtual Function
	public void Start()
	{
		// Half the pixel height makes one orthographic unit one pixel, so a 720-pixel screen gives
		// a size of 360.
		cameraUI.orthographicSize = Screen.height * 0.5f;
		
		TurnOffCameras();
	}
	#endregion
	#region Custom Function
	public void TurnOnCameras()
	{	
		SceneController.Instance.cameraUI = cameraUI;
		
		if (DataManager.Instance.CurrentTournament != null) 
		{
			tournamentSetUpRef.ContinueTournamentMenu("true");
		} 
		else 
		{
			tournamentSetUpRef.ContinueTournamentMenu("false");
		}
		
		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);
		
		tournamentSetUpRef.Initialize();
	}
	
	public void TurnOffCameras()
	{
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive(false);
		
		tournamentSetUpRef.Close();
	}
	
	public void Confirm()
	{
		DataManager.Instance.winningScore = DataManager.Instance.GetTournamentWinningScore();
		DataManager.Instance.winningGames = DataManager.Instance.GetTournamentWinningGames();
		
		SceneController.Instance.SelectGameMode(SceneController.GameMode.TOURNAMENT_CHART);
	}
	
	public void GoBack()
	{
		SceneController.Instance.GoBackToPreviousScene();
	}
	
	public void BackButtonPressed()
	{
		if (tournamentSetUpRef.continueTournamentMenu.activeSelf) 
		{
			tournamentSetUpRef.ContinueTournamentMenu("false");
		}
		else if (tournamentSetUpRef.clickObj.activeSelf)
		{
			tournamentSetUpRef.SelectTournamentBack();
		}
		else
		{
			GoBack();
		}
	}
	#endregion
}
