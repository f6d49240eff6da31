// Around the match (J14-J17): the views CameraManager holds for the cinematic and the cutscenes (its inspector
// transforms, placed around the court and looking at it), and the stadium's lightmap (DynamicLoadLightmap).
using UnityEngine;

public static partial class GameHost
{
	static Transform View(CameraManager m, string name, float x, float y, float z)
	{
		Transform view = Node(m.transform, name, new Vector3(x, y, z)).transform;
		view.LookAt(new Vector3(0f, 1f, 0f));
		return view;
	}

	// In the match: the game view the cutscenes hand back to (where the main camera stands), the point win/lose views
	// beside the player's court, the view after the rest at 11 points.
	static void MatchViews(CameraManager m, Transform main)
	{
		m.cameraForInGame = View(m, "CameraForInGame", 0f, 0f, 0f);
		(m.cameraForInGame.position, m.cameraForInGame.rotation) = (main.position, main.rotation);
		(m.cameraForWinningLosing1, m.cameraForWinningLosing2, m.cameraForWinningLosing3, m.cameraForWinningLosing4, m.cameraForWinningLosing5) =
			(View(m, "WinningLosing1", -4f, 1.5f, -6f), View(m, "WinningLosing2", 4f, 1.5f, -6f), View(m, "WinningLosing3", 0f, 2f, -8f),
			View(m, "WinningLosing4", -5f, 1f, -1f), View(m, "WinningLosing5", 5f, 1f, -1f));
		m.cameraForAferRest = View(m, "AfterRest", 0f, 4f, -10f);
	}

	// In the cinematic: walking in (from the left, the middle or the right, then along the court), warming up, ready.
	static void CinematicViews(CameraManager m)
	{
		(m.cameraForWalkingIn1Left, m.cameraForWalkingIn1Middle, m.cameraForWalkingIn1Right) = (View(m, "WalkingIn1Left", -9f, 1.7f, -7f), View(m, "WalkingIn1Middle", 0f, 1.7f, -10f), View(m, "WalkingIn1Right", 9f, 1.7f, -7f));
		(m.cameraForWalkingIn2, m.cameraForWarmingUp, m.cameraForReadyToStartGame) = (View(m, "WalkingIn2", -6f, 1.5f, -2f), View(m, "WarmingUp", 2f, 1.5f, -5f), View(m, "ReadyToStartGame", 0f, 6f, -12f));
	}

	static void StadiumLightmap(GameObject stadium)
	{
		Add<DynamicLoadLightmap>(stadium, l => l.lightMapPath = "Lightmaps/" + stadium.name);
	}
}
