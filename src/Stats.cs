/*
 * Holds two counters in static fields that only Load and Save move to and from PlayerPrefs, and
 * reports the 25- and 50-ghost achievements at most once per stored flag.
 */
using UnityEngine;

/// <summary>
/// Counters kept in PlayerPrefs, and the ghost achievements, each reported once.
/// </summary>
public static class Stats {

	private const string Ghost25Achievement = "achievement_25_ghosts";
	private const string Ghost50Achievement = "achievement_50_ghosts";

	public static int blockTouchCount;
	public static int ghostCount;

	public static void Load(){
		blockTouchCount = PlayerPrefs.GetInt("statsBlockTouchCount", 0);
		ghostCount = PlayerPrefs.GetInt("statsGhostCount", 0);
	}

	public static void Save(){
		PlayerPrefs.SetInt("statsBlockTouchCount", blockTouchCount);
		PlayerPrefs.SetInt("statsGhostCount", ghostCount);
	}

	public static void Delete(){
		PlayerPrefs.DeleteKey("statsBlockTouchCount");
		PlayerPrefs.DeleteKey("statsGhostCount");
	}

	public static void Report25Ghost(){
		ReportOnce(25, Ghost25Achievement);
	}

	public static void Report50Ghost(){
		ReportOnce(50, Ghost50Achievement);
	}

	private static void ReportOnce(int ghosts, string achievement){
		// A ghostCount of 30 passes 25 but not 50; the flag is stored before the report and
		// whatever its result, so a failed report is never retried.
		if (ghostCount < ghosts || PlayerPrefs.HasKey(achievement)){
			return;
		}
		PlayerPrefs.SetInt(achievement, 1);
		Social.ReportProgress(achievement, 100.0, (bool success) => { });
	}
}
