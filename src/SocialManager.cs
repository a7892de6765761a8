using UnityEngine;

/// <summary>
/// Answers of the leaderboard service.
/// </summary>
public static class SocialManager {

	public static void HighScoreCheck(bool success){
		Debug.Log(success ? "High score reported." : "High score report failed.");
	}
}
