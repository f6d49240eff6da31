// Stand-in for the Prime31 Play Game Services leaderboard plugin (not the maker's code): submitted scores and shown leaderboards are recorded for tests to read.
using System.Collections.Generic;

public class PlayGameServices
{
	public static List<(string leaderboardId, long score)> SubmittedScores = new List<(string, long)>();
	public static List<string> ShownLeaderboards = new List<string>();

	public static void submitScore(string leaderboardId, long score)
	{
		SubmittedScores.Add((leaderboardId, score));
	}

	public static void showLeaderboard(string leaderboardId)
	{
		ShownLeaderboards.Add(leaderboardId);
	}
}
