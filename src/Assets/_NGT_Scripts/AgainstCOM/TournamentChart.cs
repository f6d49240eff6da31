/*
 * Shows the tournament chart screen, with cameras sized and hidden in Start and shown by
 * TurnOnCameras, which also initializes the tournament manager. Confirm ends a finished tournament
 * by clearing its flag, cash-back display and data and returning to the tournament screen.
 * Otherwise it records the next opponent's character ID and starts the exhibition match.
 */
using UnityEngine;
using Galretix.Framework.Network;

public class TournamentChart : MonoBehaviour 
{
	#region Variables
	public Camera cameraMain;
	public Camera cameraUI;
	
	public TournamentManager tournamentManagerRef;
	#endregion
	#region Virtual Function
	public void Start()
	{
		cameraUI.orthographicSize = Screen.height * 0.5f;
		
		TurnOffCameras();
	}
	#endregion
	#region Custom Function
	public void TurnOnCameras()
	{
		SceneController.Instance.cameraUI = cameraUI;
		
		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);
		
		tournamentManagerRef.Initialize();
	}
	
	public void TurnOffCameras()
	{
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive(false);
	}
	
	public void Confirm()
	{
		if (DataManager.Instance.GetHasCompletedTournament()) {
			
			DataManager.Instance.SetHasCompletedTournament(false);
			DataManager.Instance.showCashBack = false;
			DataManager.Instance.ClearTournamentData();
			
			SceneController.Instance.QuitToTournament();
		} else {
			// The opponent is stored in DataManager before the mode switch that starts the match.
			DataManager.Instance.computerCharacterID = tournamentManagerRef.GetOpponentCharacterData().GetCharacterID();
			SceneController.Instance.SelectGameMode(SceneController.GameMode.EXHIBITION_START_MATCH);
		}
	}
	
	public void GoBack()
	{
		SceneController.Instance.GoBackToPreviousScene();
	}
	
	public void QuitTournament()
	{
		GetComponent<QuitTournament>().ShowFrame(true);
	}
	#endregion
}
