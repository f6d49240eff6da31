/*
 * Singleton holding scene transforms, set in the Inspector, that mark camera and character
 * placements for each stage of a match. Its helpers move a camera onto one of those placements or
 * choose where the winning character stands.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour 
{
	public static CameraManager Instance { get; private set; }
	void Awake()
	{
		if(!CameraManager.Instance)
		{
			CameraManager.Instance = this;
			// The array is filled once, in order 1 to 5, from the field values at Awake; only the
			// surviving instance builds it, and assigning those fields later does not change it.
			CamerasForWinningLosing = new Transform[]{cameraForWinningLosing1, cameraForWinningLosing2, cameraForWinningLosing3, cameraForWinningLosing4, cameraForWinningLosing5};
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	public Transform cameraForWalkingIn1Left;
	public Transform cameraForWalkingIn1Middle;
	public Transform cameraForWalkingIn1Right;
	public Transform cameraForWalkingIn2;
	
	public Transform cameraForWarmingUp;
	
	public Transform cameraForReadyToStartGame;
	
	public Transform cameraForRest;
	public Transform cameraForAferRest;
	
	public Transform cameraForWinningLosing1;
	public Transform cameraForWinningLosing2;
	public Transform cameraForWinningLosing3;
	public Transform cameraForWinningLosing4;
	public Transform cameraForWinningLosing5;
	
	public Transform[] CamerasForWinningLosing { get; private set; }
	
	public Transform cameraForWinningMatch;
	public Transform cameraForLosingMatch1;
	public Transform cameraForLosingMatch2;
	
	public Transform cameraForGettingAward1;
	public Transform cameraForGettingAward2;
	
	public Transform cameraForInGame;
	
	public Transform characterForWinningMatch;
	public Transform characterForLosingMatch1;
	public Transform characterForLosingMatch2;
	
	public Transform characterForGettingAward;
	public Transform characterForMopping1;
	public Transform characterForMopping2;
	
	#region "Game Camera Manager"
	
	/// <summary>
	/// Copies world position and rotation only; field of view and other camera settings stay as
	/// they were.
	/// </summary>
	public void SetGameCameraView(Camera targetCamera, Transform transformReference)
	{
		targetCamera.transform.position = transformReference.position;
		targetCamera.transform.rotation = transformReference.rotation;
	}
	
	public Vector3 GetWinMatchCharacterPosition(string clipName)
	{
		Vector3 winPosition = Vector3.zero;
		// A null clipName matches no case and falls to default. Example:
		// "ninja_game_winning_moves" returns (0, 0, 0), while any unlisted clip returns
		// characterForWinningMatch.position.
		switch(clipName)
		{
			case "huyen_game_winning_moves":
			case "chang_loong_game_winning_moves":
			case "lindon_game_winning_moves":
			case "astronaut_game_winning_moves":
			case "ninja_game_winning_moves":
			case "cowboy_game_winning_moves":
			case "muidsudiman_game_winning_moves":
				winPosition = Vector3.zero;
				break;
				
			default:
				winPosition = characterForWinningMatch.position;
				break;
		}
		
		return winPosition;
		
	}
	
	#endregion
}
