// Stand-in for the native Game Center plugin: a sign-in service that prints what the game reports to it.
using UnityEngine;

public enum GameCenterLeaderboardTimeScope
{
	AllTime
}

public static class GameCenterBinding
{
	private static bool authenticated;

	public static bool isGameCenterAvailable()
	{
		return true;
	}

	/// <summary>
	/// This stub signs in at once and never fails, unlike Game Center, where sign-in finishes
	/// asynchronously and can fail.
	/// </summary>
	public static void authenticateLocalPlayer()
	{
		authenticated = true;
		Debug.Log("GameCenter: local player signed in");
	}

	public static bool isPlayerAuthenticated()
	{
		return authenticated;
	}

	public static void reportScore(long score, string leaderboardId)
	{
		Debug.Log("GameCenter: score " + score + " to " + leaderboardId);
	}

	public static void reportAchievement(string achievementId, float percent)
	{
		Debug.Log("GameCenter: achievement " + achievementId + " " + percent + "%");
	}

	public static void showAchievements()
	{
		Debug.Log("GameCenter: show achievements");
	}

	public static void showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope timeScope, string leaderboardId)
	{
		Debug.Log("GameCenter: show leaderboard " + leaderboardId + " (" + timeScope + ")");
	}
}
