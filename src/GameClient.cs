/// <summary>
/// What the game asks of its distribution channel. ClientBase and the channel clients carry these
/// members; a client's own FilterLanguage is the one called through this interface.
/// </summary>
public interface GameClient {
	string GetName();
	string GetSDK();
	string GetLanguage();
	string FilterLanguage(string lang);
	bool GetAdsEnabledLives();
	bool GetAdsEnabledRestoreSingleLife();
	bool GetAdsRewardRestoresMaxLives();
	bool GetIAPEnabled();
	bool GetIAPOnly();
	bool GetIsUnlockableDemo();
	bool GetAndroidGp();
	bool GetLeaderboardEnabled();
	bool GetStatsBouncesEnabled();
	bool GetQuitConfirm();
	bool GetEnableRating();
	string[] GetLbItems(string key);
	string GetSocialLink(string key);
	string GetSocialLinkAndroid();
	string GetIosPublisherId();
	string GetAndroidPublisherId();
	float GetLifeRestoreTime();
	sbyte GetMaxLivesLevel2();
	int GetMaxLivesLevel2LevelId();
	string GetPromo1BundleCode();
}
