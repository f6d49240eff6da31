/*
 * Wraps the leaderboard service as a scene singleton, and showing and scoring both use the one
 * leaderboardId.
 */
using UnityEngine;

// The game's leaderboard (Google Play Games)
public class GameCenterManager : MonoBehaviour
{
	public static GameCenterManager Instance { get; private set; }

	public string leaderboardId = "YOUR_LEADERBOARD_ID";

	void Awake()
	{
		// A later copy destroys itself, so Instance keeps the first.
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	public void ShowLeaderBoard()
	{
		PlayGameServices.showLeaderboard(leaderboardId);
	}

	public void SendScore(int score)
	{
		Debug.Log("Send leaderboard score: " + score);
		PlayGameServices.submitScore(leaderboardId, score);
	}
}
