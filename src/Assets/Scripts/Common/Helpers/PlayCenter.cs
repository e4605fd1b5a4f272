/*
 * Static forwards to PGS that pass each argument straight through, so game code calls one place;
 * ShowMissions forwards to PGS.ShowQuests.
 */
using CyraRex;

/// <summary>The game's door to Play Games.</summary>
public static class PlayCenter
{
	public static bool IsSignedIn() { return PGS.IsSignedIn(); }

	public static void Authenticate() { PGS.Authenticate(); }

	public static void SignOut() { PGS.SignOut(); }

	public static void SubmitScore(string leaderboardId, int score) { PGS.SubmitScore(leaderboardId, score); }

	public static void UnlockAchievement(string achievementId) { PGS.UnlockAchievement(achievementId); }

	public static void ShowAchievements() { PGS.ShowAchievements(); }

	public static void ShowLeaderboards() { PGS.ShowLeaderboards(); }

	public static void ShowMissions() { PGS.ShowQuests(); }
}
