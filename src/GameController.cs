/*
 * Runs the game scene: Awake finds the scene's UI objects, reads the client configuration from the
 * GlobalGO object, picks the UI language and loads saved lives, rating, purchase and progress
 * values from PlayerPrefs. Start wires the HUD and options menu, credits lives earned while the
 * app was closed and runs the first resetScene. Each run then goes through resetScene, Restart and
 * OnSceneReady, a click in Update launches the sun, and IncFlagCount advances the target level
 * while GetStory maps the current level onto the expanded GameStory.gameStory array. Lives
 * regenerate on an unscaled timer and are saved through SaveLives, and pPrefsBufferOn lets several
 * writes share one PlayerPrefs.Save. Ads, purchases and the options menu all go through PauseGame,
 * which sets Time.timeScale and pauses or resumes sounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.OurUtils;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Panel with three children; ShowDorsalioDemoPubs turns on one of them at random, and
    /// CloseDorsalioDemoPubs turns off the panel and all three children.
    /// </summary>
    private GameObject dorsalioDemoPubs;

	/// <summary>
	/// Cleared by reloadScene and set again by OnSceneReady; Update only launches the sun on a
	/// click while this is true, so clicks during a scene fade are ignored.
	/// </summary>
	public bool isReady = true;
	public const int LAYER_BLOCK = 8;
	public const int LAYER_DEAD = 10;
    /// <summary>
    /// False from Restart until the next accepted click launches the sun. While false, a click can
    /// start the run; while true, clicks go to tutorial boxes and the focused window instead.
    /// </summary>
    public bool gameon;
	public Level[] gameStory;
	/// <summary>
	/// Invoked with OnShowBackPauseParam by OnShowBackPauseEnd, so it must be assigned before that
	/// method runs.
	/// </summary>
	public ShowBackPauseEndCallback OnShowBackPause;
    /// <summary>
    /// Run by LYOnPayResult when the payment succeeds, and set to null after any payment result, so
    /// it has to be assigned again before each purchase.
    /// </summary>
    public BuyFullVersionCallback OnBuyFullVersion;
	public string OnShowBackPauseParam;
	public GameObject OverGO;
	public GameObject OverPause;
	public Animator animOverPause;
	private Animator animatorFlag;
	public Text flagText;
	public Text CheckpointNumber;
	public GameObject scoreBox;
	public Text scoreText;
	public GameObject sunsBox;
	public Text sunsText;
	/// <summary>
	/// Points of the current run; Restart brings it back to zero by adding its negative through
	/// AddPoints.
	/// </summary>
	public int score;
	public GameObject BouncescoreBox;
	public Text BouncescoreText;
	/// <summary>
	/// Copy of Stats.blockTouchCount, refreshed by ShowBounces, so it counts bounces over all runs
	/// rather than the current one.
	/// </summary>
	public int TotalBounce;
	public Color GrayArrowColor;
	public Sun sun;
	public AudioClip startsong;
	private GameObject audioplayer;
	public AudioManage soundManager;
	private BlockMachine bm;
	public BlockPool blockPool;
	private LanguageManager languageManager;
	public Color ActiveArrowColor;
	public Color OverStartColor;
	public Color OverStartWhite;
	public Color OverEndColor;
	public GameObject poolPrefab;
	/// <summary>
	/// Grows through AddTraveled and is divided by kilometerFactor in IsCheckPoint;
	/// SetNewCheckPoint, ResetToNextLevel and Restart set it back to 0.
	/// </summary>
	private float traveledDistance;
	private bool blockPause;
	private float difficulty;
	/// <summary>
	/// Recomputed by IsCheckPoint and set to 0 by Restart; IsStart reports whether it is still 0.
	/// </summary>
	private int currentKilometer;
	/// <summary>
	/// Level index used by GetStory. LoadStartCheckpoint copies userTargetLevel into it and
	/// ResetToNextLevel adds one.
	/// </summary>
	public int currentLevel;
	/// <summary>
	/// -1 makes Start read the saved TargetLevel; any other value starts the session at that level.
	/// </summary>
	public int ForceLevel;
    public bool forceUnlimitedLives;
	/// <summary>
	/// Taken from the client configuration in Awake; IsDemo needs both this and a still-locked demo
	/// before it limits levels.
	/// </summary>
	private bool isUnlockableDemo;
	/// <summary>
	/// Loaded from the isDemoUnlocked key in LoadIAPPrefs and set to true by a successful payment
	/// in LYOnPayResult.
	/// </summary>
	private bool isDemoUnlocked;
    public bool forceAndroidIAPFlushHack;
	public Dictionary<string, string> pricesStr = new Dictionary<string,string>();
	public int lastRandomLevel = -1;
	/// <summary>
	/// Story entry chosen at random once the level runs past the end of GameStory.gameStory; -1
	/// means none is chosen yet, and the value is kept so later reloads replay the same entry. It
	/// is saved as LastPlayedStoryId.
	/// </summary>
	private int lastPlayedStoryId = -1;
	/// <summary>
	/// Entry kept for the highest reached level (see SetLastLevelStory); IncFlagCount sets it back
	/// to -1 when a new level is reached, so the next random pick is fresh.
	/// </summary>
	private int lastLevelStoryId = -1;
	/// <summary>
	/// Index into GameStory.gameStory set by GetStory and used by IsCheckPoint to read kmLength.
	/// </summary>
	private int currentStory;
	/// <summary>
	/// ReplaceBlocks reads the root position of this flag, so it must be set before IncFlagCount
	/// runs.
	/// </summary>
	private Flag lastTouchedFlag;
	private Animator animatorPoints;
	private Animator animatorBounce;
	public Tutorial tutorial;
	private Image MusicBouttonImage;
	private Image SoundsBouttonImage;
	public Sprite OnSound;
	public Sprite OffSound;
    /// <summary>
    /// Bounces in the current run only; Restart sets it to 0 while Stats.blockTouchCount keeps the
    /// total.
    /// </summary>
    public int blockTouchCount;
	/// <summary>
	/// Highest level reached, saved as FlagCount. Level selection and SetFlagCountText keep
	/// userTargetLevel between 0 and this value.
	/// </summary>
	public int flagCount;
	private GameObject DelButton;
    private GameObject videoWatchButton;
	/// <summary>
	/// Level the next scene starts from, saved as TargetLevel; it can be lower than flagCount when
	/// the player replays an earlier level.
	/// </summary>
	public int userTargetLevel;
	/// <summary>
	/// Scratch value while the options menu is open; ChangeTargetLevel moves it and only
	/// SaveTargetLevel copies it into userTargetLevel.
	/// </summary>
	private int selectUserTargetLevel;
	/// <summary>
	/// Window that a click in Update closes after a 0.3 s real-time delay; ShowRateWindow and
	/// ShowIAPLevelsPopup set it.
	/// </summary>
	private IUIBasic focusedWindow;
	public List<UIDefaultWindow> windowStack;
	/// <summary>
	/// Awake may replace this with the purchase variant, so every later Show or Hide goes to
	/// whichever popup was chosen there.
	/// </summary>
	private UIDefaultWindow uiAdsNoChoice;
	private UIAdsNoChoiceIAP uiAdsNoChoiceIAP;
	private UINoConnection uiNoConnection;
    private UIQuit uiQuit;
	private UIIAPWorld uiIAPWorld;
	private UIAdsYesNo uiAdsYesNo;
	private UIAdsLoading uiAdsLoading;
	private GameObject socialLinkGO;
	private GameObject flagButton;
	private GameObject iapWorldIcon;
	private ControlButton controlButton;
	private GameObject controlButtonOB;
	private Image ButtonRight;
	private Image ButtonLeft;
	private UIRateGame rateWindow;
	private UIIAPLevels iapLevelsWindow;
	private UIIAPBuyTop iapBuyButton;
	private UIIAPBuySuccess iapBuySuccess;
    private UISimpleMsg iapPromo1Msg1;
    private GameObject iapPromo1GetFreeSuns;
    private UIIAPNoRestore iapNoRestore;
	public NetworkHttp net;
	public GameClient gameClient;
	public AmbianceController ambianceController;
	private DeathFloor deathFloor;
	/// <summary>
	/// Set while the back-pause overlay is up; it stops clicks in Update and keeps HideIAPWorld
	/// from closing the world window.
	/// </summary>
	private bool inputBlocked;
	public GameObject SocialMedia;
	public GameObject SocialMediaPanel;
	public GameObject dorsalioMap;
	public MainCamera mainCamLogic;
	/// <summary>
	/// Replaced in Awake with the client's Android publisher id; RateGame builds the store address
	/// from it.
	/// </summary>
	private string publishAndroidId = "com.altano.sunpolis";
	/// <summary>
	/// Replaced in Awake with the client's iOS publisher id.
	/// </summary>
	private string publishIosId = "<le chiffre ici>";
	public string lbAndroidTopBouncers = "YOUR_ANDROID_TOP_BOUNCERS_LEADERBOARD_ID";
	public string lbAndroidTopFlags = "YOUR_ANDROID_TOP_FLAGS_LEADERBOARD_ID";
	public string lbIosTopBouncers = "YOUR_IOS_TOP_BOUNCERS_LEADERBOARD_ID";
	public string lbIosTopFlags = "YOUR_IOS_TOP_FLAGS_LEADERBOARD_ID";
	/// <summary>
	/// Filled in Start by setBehaviorAndroid from the client's leaderboard items; ReportScore posts
	/// the bounce total to this board.
	/// </summary>
	private string platformLeaderboardTopBouncers = string.Empty;
	private string platformLeaderboardTopFlags = string.Empty;
	public bool btnOptionsEnabled = true;
	public bool gameStoryEnded;
	/// <summary>
	/// Seconds left before the next life. Update lowers it with unscaled time, so a paused game
	/// (timeScale 0) still regenerates lives.
	/// </summary>
	public float lifeRestoreTimeCurrent;
	/// <summary>
	/// Life count kept in an sbyte; IncLives caps it at sbyte.MaxValue (127) and DecLives does not
	/// go below 0.
	/// </summary>
	private sbyte currentLives;
	/// <summary>
	/// 1 once the player has handled the rating prompt; IncFlagCount only schedules the rating
	/// window while this is 0.
	/// </summary>
	private int rateDone;
	public int rateShowFrequency = 10;
	/// <summary>
	/// Flags touched over all sessions. The initial 15 is replaced in Awake by the saved value,
	/// which is 0 when nothing is saved.
	/// </summary>
	private int flagTouchedCount = 15;
	/// <summary>
	/// Time from GetTs at the last save or restore; RestoreTimeAndLives measures time spent away
	/// from it.
	/// </summary>
	private double lastPlayTs;
	public UnityEngine.GameObject ShareUI;
	/// <summary>
	/// Set to true by LoadIAPPrefs; AddPurchasedLevels ignores calls until then.
	/// </summary>
	private bool iapEnabled;
	private int iapPurchasedLevels;
	/// <summary>
	/// The initial 1 is replaced in Awake by LoadIAPPrefs, whose default is 0; IsPremium tests for
	/// 1.
	/// </summary>
	private int iapAllLevelsUnlocked = 1;
	/// <summary>
	/// -1 means not bought; any other value replaces the normal life cap in GetCurrentMaxLives.
	/// </summary>
	private int iapUserMaxLives;
	private float iapRestoreTime;
	/// <summary>
	/// -1 means not bought and 1 means bought; when bought, the suns counter, the video button and
	/// the out-of-lives popup are hidden.
	/// </summary>
	private int iapUnlimitedLives;
    private int iapStarterPack10Lives;
	/// <summary>
	/// OnSceneReady and ShowHudElements return early until OnIntroDone sets this.
	/// </summary>
	private bool introDone;

	/// <summary>
	/// A scene fade that finished before the intro left OnSceneReady with nothing done, so it runs
	/// again here once the intro has ended.
	/// </summary>
	public void OnIntroDone(){
		introDone = true;
		OnSceneReady();
	}

	/// <summary>
	/// With pPrefsBufferOn set, SaveLives and SaveFlagTouchedCount skip their own PlayerPrefs.Save,
	/// so the single Save after SavePrefs writes everything at once.
	/// </summary>
	void OnApplicationQuit(){
		print("on app quit");
		pPrefsBufferOn = true;
		SavePrefs();
		pPrefsBufferOn = false;
		PlayerPrefs.Save();
		QuitAnalytics();
	}

	/// <summary>
	/// Sends the target level, total bounces and current lives as one analytics event; it runs on
	/// quit and on each app pause.
	/// </summary>
	void QuitAnalytics(){
		string ev = "QuitGame";
		var parameters = new Dictionary<string, object>();
		parameters.Add("Level on quit", userTargetLevel);
		parameters.Add("Number of bounce on quit",TotalBounce);
		parameters.Add("Number of suns on quit",currentLives);
		Analytics.CustomEvent(ev, parameters);
	}

	public void LevelAnalytics(){
		string ev = "ActivateCheckpoint";
		var parameters = new Dictionary<string, object>();
		parameters.Add("Level number", userTargetLevel);
		parameters.Add("Number of suns", currentLives);
		Analytics.CustomEvent(ev, parameters);
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the roll is 0 or 1 and the share UI
	/// appears about half the time, and only for the two client names tested.
	/// </summary>
	public void ShowShare()
	{
		if (UnityEngine.Random.Range(0,2) == 1)
		{
			if ((gameClient.GetName() == "dorsalio") || (gameClient.GetName() == "generic"))
			{
				ShareUI.SetActive(true);
			}	
		}
	}

	public void HideShare()
	{
		ShareUI.SetActive(false);
	}

	/// <summary>
	/// Stages lives, story ids, flag touches, stats and audio settings; whether PlayerPrefs is
	/// flushed right away depends on pPrefsBufferOn and on what each callee does.
	/// </summary>
	private void SavePrefs(){
		SaveLives();
		SaveLastLevelStoryId();
		SaveFlagTouchedCount();

		Stats.Save();
		SaveAudioPrefs();
	}

	/// <summary>
	/// Only on the highest reached level does it remember the current story entry, so GetStory
	/// replays that entry when the player comes back to this level.
	/// </summary>
	public void SetLastLevelStory(){
		if (IsLastLevel()){
			lastLevelStoryId = currentStory;
		}
		SetFlagCountText();	
	}

	public void ResetLastPlayed(){
		lastPlayedStoryId = -1;
	}

	private bool IsLastLevel(){
		if (userTargetLevel == flagCount){
			return true;
		}
		return false;
	}

	/// <summary>
	/// The value 2 means off. Each toggle flips the default on state, so a missing key (0) or 1
	/// leaves the sound on. Start calls this after soundManager and the button images are found,
	/// which the toggles need.
	/// </summary>
	private void LoadAudioPrefs(){
		int soundOff = PlayerPrefs.GetInt("SoundOff");
		int musicOff = PlayerPrefs.GetInt("MusicOff");

		if (soundOff == 2){
			ToggleSounds();
		}

		if (musicOff == 2){
			ToggleMusic();
		}
	}

	/// <summary>
	/// Writes 1 for on and 2 for off, never 0, so a missing key still reads as on. It returns early
	/// when soundManager has not been found yet, for example if the app quits before Start.
	/// </summary>
	private void SaveAudioPrefs(){
		if (soundManager == null){
			return;
		}
		if (!soundManager.SoundOff){
			PlayerPrefs.SetInt("SoundOff",1);
		} else {
			PlayerPrefs.SetInt("SoundOff",2);
		}

		if (!soundManager.MusicOff){
			PlayerPrefs.SetInt("MusicOff",1);
		} else {
			PlayerPrefs.SetInt("MusicOff",2);
		}
	}

	/// <summary>
	/// -1 is the default for both keys, which GetStory treats as "no entry chosen yet".
	/// </summary>
	private void LoadLastLevelStoryId(){
		lastLevelStoryId = PlayerPrefs.GetInt("LastLevelStoryId",-1);
		lastPlayedStoryId = PlayerPrefs.GetInt("LastPlayedStoryId",-1);
	}

	private void SaveLastLevelStoryId(){
		PlayerPrefs.SetInt("LastLevelStoryId",lastLevelStoryId);
		PlayerPrefs.SetInt("LastPlayedStoryId",lastPlayedStoryId);
	}

	private void LoadRatingInfo(){
		rateDone = PlayerPrefs.GetInt("rateDone",0);
		flagTouchedCount = PlayerPrefs.GetInt("flagTouchedCount",0);
	}

	public void TurnoffRatingReminder(){
		PlayerPrefs.SetInt("rateDone",1);
		rateDone = 1;
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Flushes right away unless a caller has turned on pPrefsBufferOn to batch writes.
	/// </summary>
	public void SaveFlagTouchedCount(){
		PlayerPrefs.SetInt("flagTouchedCount",flagTouchedCount);
		if (!pPrefsBufferOn){
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Each flag is stored as 1 for done; a missing key reads 0 and leaves the tutorial step to be
	/// shown again.
	/// </summary>
	public void LoadTutorialPrefs(){
		tutorial.birdControlDone = PlayerPrefs.GetInt("tuto_birdControlDone") == 1;
		tutorial.powerFlameDone = PlayerPrefs.GetInt("tuto_powerFlameDone") == 1;
		tutorial.backForwardDone = PlayerPrefs.GetInt("tuto_backForwardDone") == 1;
		tutorial.shrinkGrowDone = PlayerPrefs.GetInt("tuto_shrinkGrowDone") == 1;
	}

	/// <summary>
	/// Converts each tutorial bool to 1 or 0 under its key and flushes at once.
	/// </summary>
	public void SaveTutorialPrefs(){
		
		int birdControlDone = 0;
		if (tutorial.birdControlDone){
			birdControlDone = 1;
		}

		int powerFlameDone = 0;
		if (tutorial.powerFlameDone){
			powerFlameDone = 1;
		}

		int backForwardDone = 0;
		if (tutorial.backForwardDone){
			backForwardDone = 1;
		}

		int shrinkGrowDone = 0;
		if (tutorial.shrinkGrowDone){
			shrinkGrowDone = 1;
		}

		PlayerPrefs.SetInt("tuto_birdControlDone",birdControlDone);
		PlayerPrefs.SetInt("tuto_powerFlameDone",powerFlameDone);
		PlayerPrefs.SetInt("tuto_backForwardDone",backForwardDone);
		PlayerPrefs.SetInt("tuto_shrinkGrowDone",shrinkGrowDone);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A default of -1 means the item is not owned. A saved restore period replaces the period
	/// Awake took from the client, so this must run after that client read or the purchase would be
	/// overwritten.
	/// </summary>
	public void LoadIAPPrefs(){
		iapPurchasedLevels = PlayerPrefs.GetInt("iapPurchasedLevels",0);
		iapAllLevelsUnlocked = PlayerPrefs.GetInt("iapAllLevelsUnlocked",0);
		iapUserMaxLives = PlayerPrefs.GetInt("iapUserMaxLives",-1);
		iapRestoreTime = PlayerPrefs.GetFloat("iapRestoreTime",-1);
		iapUnlimitedLives = PlayerPrefs.GetInt("iapUnlimitedLives",-1);
        iapStarterPack10Lives = PlayerPrefs.GetInt("iapStarterPack10Lives",-1);
		isDemoUnlocked = (PlayerPrefs.GetInt("isDemoUnlocked",0) == 1);
		print("demo unlocked?: " + isDemoUnlocked);
		iapEnabled = true;
		if (iapRestoreTime != -1){
			lifeRestoreTimeStart = iapRestoreTime;
		}
	}

	/// <summary>
	/// With demoLevelLimit 7, a locked unlockable demo reports true from target level 7 upward and
	/// false for levels 0 to 6.
	/// </summary>
	public bool IsDemo(){
		if (isUnlockableDemo && !isDemoUnlocked && userTargetLevel >= demoLevelLimit){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only sends a network message when the premium flag is set; no local state changes.
	/// </summary>
	public void ResetPurchasedLevelsForRestore(){
		if (iapAllLevelsUnlocked == 1){
			net.SendData("this is an android refund!!");
		}
	}
		
	/// <summary>
	/// Adds to the saved purchased-level count and flushes; it does nothing until LoadIAPPrefs has
	/// enabled purchases.
	/// </summary>
	public void AddPurchasedLevels(int qty){
		if (iapEnabled){
			iapPurchasedLevels += qty;
			PlayerPrefs.SetInt("iapPurchasedLevels",iapPurchasedLevels);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The client's leaderboard lists hold the Android id at index 0 and the iOS id at index 1.
	/// </summary>
	private void setBehaviorAndroid(){
		platformLeaderboardTopBouncers = gameClient.GetLbItems("topBouncers")[0];
		platformLeaderboardTopFlags = gameClient.GetLbItems("topFlags")[0];
	}
	/// <summary>
	/// Besides the iOS leaderboard ids, shows the options menu's Restore button only when the
	/// client enables purchases.
	/// </summary>
	private void setBehaviorIos(){
		platformLeaderboardTopBouncers = gameClient.GetLbItems("topBouncers")[1];
		platformLeaderboardTopFlags = gameClient.GetLbItems("topFlags")[1];
        if (gameClient.GetIAPEnabled()){
            DelButton.transform.Find("Restore").gameObject.SetActive(true);
        } else {
            DelButton.transform.Find("Restore").gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Caps a saved target above the highest reached level and saves the capped value; for example,
	/// a target of 12 with flagCount 10 becomes 10.
	/// </summary>
	private void FixMaxUserTargetLevel(){
		if (userTargetLevel > flagCount){
			userTargetLevel = flagCount;
			UnityEngine.PlayerPrefs.SetInt("TargetLevel",userTargetLevel);
			UnityEngine.PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// True for a save that already has FlagCount but has no upgradeDone marker; Awake writes that
	/// marker on every launch.
	/// </summary>
	private bool IsUpgrade(){
		if ((UnityEngine.PlayerPrefs.HasKey("FlagCount")) && (!UnityEngine.PlayerPrefs.HasKey("upgradeDone"))){
			return true;
		}
		return false;
	}

	private void SetUpgradeDone(){
		UnityEngine.PlayerPrefs.SetInt("upgradeDone",1);
		UnityEngine.PlayerPrefs.Save();
	}

	/// <summary>
	/// Deletes the local purchase keys, sets purchased levels to 0, and puts max lives, restore
	/// time and unlimited lives back to the not-owned value -1 in memory.
	/// </summary>
	public void FlushIAP(){
		net.SendData("Flushing IAP");
		UnityEngine.PlayerPrefs.SetInt("iapPurchasedLevels",0);
		UnityEngine.PlayerPrefs.DeleteKey("iapUserMaxLives");
		UnityEngine.PlayerPrefs.DeleteKey("iapRestoreTime");
		UnityEngine.PlayerPrefs.DeleteKey("iapUnlimitedLives");
		UnityEngine.PlayerPrefs.DeleteKey("isDemoUnlocked");
		iapUserMaxLives = -1;
		iapRestoreTime = -1;
		iapUnlimitedLives = -1;
		UnityEngine.PlayerPrefs.Save();
	}

	public void FlushRateSettings(){
		UnityEngine.PlayerPrefs.DeleteKey("rateDone");
		rateDone = 0;
		UnityEngine.PlayerPrefs.Save();
	}

	public int GetIapUnlimitedLives(){
		return iapUnlimitedLives;
	}

	/// <summary>
	/// Seconds as a double measured from a fixed UTC origin; only the difference from the stored
	/// lastPlayTs is used, so the origin only has to stay the same between saves.
	/// </summary>
	private double GetTs(){
		DateTime origin = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
		TimeSpan diff = System.DateTime.UtcNow - origin;
		return diff.TotalSeconds;
	}

	/// <summary>
	/// The timestamp is stored as a round-trip ("R") string because PlayerPrefs has no double type.
	/// On a first launch it defaults to now and the timer to 0, so RestoreTimeAndLives computes 0 +
	/// 180 = 180 s, one life, which IncLives then drops because lives already default to the
	/// maximum.
	/// </summary>
	private void LoadLivesPrefs(){
		lastPlayTs = Convert.ToDouble(PlayerPrefs.GetString("lastPlayTs",GetTs().ToString("R")));
		currentLives = (sbyte)PlayerPrefs.GetInt("lives", maxLives);
		lifeRestoreTimeCurrent = PlayerPrefs.GetFloat("lifeRestoreTimeCurrent",0);
	}

	/// <summary>
	/// This handler and the login and init handlers below only unpause the game and log the message
	/// they receive.
	/// </summary>
	public void LYOnSwitchAccount(string msg){
		PauseGame(false);
		Debug.Log("LY switch account: "+msg);
	}

	/// <summary>
	/// Always hides the levels popup. Only the exact success code runs OnBuyFullVersion and unlocks
	/// the demo in memory and in PlayerPrefs; the callback is cleared afterwards in every case.
	/// </summary>
	public void LYOnPayResult(string msg){
		Debug.Log("LY pay result: "+msg);
		iapLevelsWindow.HidePopup();
		if (msg == "CODE_PAY_SUCCESS")
		{
			Debug.Log("success pay");
			//success pay
			OnBuyFullVersion();
			PlayerPrefs.SetInt("isDemoUnlocked",1);
			isDemoUnlocked = true;
		}
		OnBuyFullVersion = null;
	}

	public void LYOnExit(string msg){
		Debug.Log("LY exit result: "+msg);
		Application.Quit();
	}

	public void LYOnLoginResult(string msg){
		PauseGame(false);
		Debug.Log("LY login result: "+msg);
	}

	public void LYOnInitResult(string msg){
		PauseGame(false);
		Debug.Log("LY init result: "+msg);
	}

	/// <summary>
	/// On pause it stamps the time and saves everything in one batch. On resume it credits the
	/// lives earned while away from that stamp.
	/// </summary>
	void OnApplicationPause(bool paused){
		print("on application pause!");
		if (paused){
			lastPlayTs = GetTs();
			pPrefsBufferOn = true;
			SavePrefs();
			pPrefsBufferOn = false;
			PlayerPrefs.Save();
			QuitAnalytics();
		} else {
			RestoreTimeAndLives();
		}
	}

    /// <summary>
    /// The order matters: lives, rating info and stats load first; the client configuration is read
    /// before the language and purchase settings that depend on it; and lifeRestoreTimeStart from
    /// the client may then be replaced by a bought restore time in LoadIAPPrefs.
    /// </summary>
    private void Awake(){
		LoadLivesPrefs();
		LoadRatingInfo();
		Stats.Load();

		// A positive hackSetFlagCount overwrites the saved FlagCount; flagCount is read back from
		// PlayerPrefs further down, so the saved value is the one that counts.
		if (hackSetFlagCount > 0){
			flagCount = hackSetFlagCount;   
			PlayerPrefs.SetInt("FlagCount",hackSetFlagCount);
			PlayerPrefs.Save();
		}

		// These lookups use fixed scene names and paths; a missing object makes the following
		// GetComponent call throw.
		net = gameObject.GetComponent<NetworkHttp>();
		bm = GameObject.Find("BlockMachine").GetComponent<BlockMachine>();
		ambianceController = gameObject.GetComponent<AmbianceController>();
		deathFloor = GameObject.Find("/StarDust/Floor").GetComponent<DeathFloor>();
		deathFloor.SetFloorPosition(bm.defaultFloorPosition);
		windowStack = new List<UIDefaultWindow>();

        dorsalioDemoPubs = GameObject.Find("/Canvas/dorsalioDemoAds").gameObject;
        CloseDorsalioDemoPubs();

		uiAdsYesNo = GameObject.Find("/Canvas/VideoPubYesNo").GetComponent<UIAdsYesNo>();
		uiAdsLoading = GameObject.Find("/Canvas/LoadingVideo").GetComponent<UIAdsLoading>();
		uiAdsYesNo.gameObject.SetActive(false);
		uiAdsLoading.gameObject.SetActive(false);

		uiAdsNoChoice = GameObject.Find("/Canvas/VideoPubNoChoice").GetComponent<UIAdsNoChoice>();
		uiAdsNoChoice.gameObject.SetActive(false);
		uiAdsNoChoiceIAP = GameObject.Find("/Canvas/VideoPubNoChoiceIAP").GetComponent<UIAdsNoChoiceIAP>();
		uiAdsNoChoiceIAP.gameObject.SetActive(false);

		uiNoConnection = GameObject.Find("/Canvas/NoConnection").GetComponent<UINoConnection>();
		uiNoConnection.gameObject.SetActive(false);
        
		uiQuit = GameObject.Find("/Canvas/Quit").GetComponent<UIQuit>();
		uiQuit.gameObject.SetActive(false);

		uiIAPWorld = GameObject.Find("/Canvas/WorldIAP").GetComponent<UIIAPWorld>();

		rateWindow = GameObject.Find("/CanvasRate").GetComponent<UIRateGame>();
		iapLevelsWindow = GameObject.Find("/CanvasIAP").GetComponent<UIIAPLevels>();
		iapBuyButton = GameObject.Find("/Canvas/DemoVersion").GetComponent<UIIAPBuyTop>();
		iapBuySuccess = GameObject.Find("/Canvas/SunpolisPremium").GetComponent<UIIAPBuySuccess>();
		iapPromo1Msg1 = GameObject.Find("/Canvas/IAPPromo1Msg1").GetComponent<UISimpleMsg>();
        iapPromo1GetFreeSuns = GameObject.Find("/Canvas/Sony10Suns").gameObject;
        iapPromo1GetFreeSuns.SetActive(false);
		iapNoRestore = GameObject.Find("/Canvas/NoRestore").GetComponent<UIIAPNoRestore>();

		socialLinkGO = GameObject.Find("/Canvas/SocialDORSALIO");
		socialLinkGO.SetActive(false);
		iapWorldIcon = GameObject.Find("/Canvas/IapWorldIcon");
		iapWorldIcon.SetActive(false);
		mainCamLogic = GameObject.Find("MainCamera").GetComponent<MainCamera>();
		tutorial = GameObject.Find("tutorial").GetComponent<Tutorial>();
		controlButtonOB = GameObject.Find("/Canvas/ControlButton");
		controlButton = controlButtonOB.GetComponent<ControlButton>();
        
		GameObject poolObject = GameObject.Find("BlockPool");
		animatorFlag = GameObject.Find("FlagProgression").GetComponent<Animator>();
		flagText = GameObject.Find("FlagProgression").GetComponent<Text>();

		sunsBox = GameObject.Find("Suns");
		sunsText = sunsBox.GetComponent<Text>();
        
		videoWatchButton = GameObject.Find("GainSun").gameObject;
        
		// If no object named GlobalGO exists, one is created with Persistent and AdsManagerCustom;
		// gameClient is then always read from its Persistent component.
		GameObject glbGO = GameObject.Find("GlobalGO");
		if (glbGO == null){
			glbGO = new GameObject("GlobalGO");
			glbGO.AddComponent<Persistent>();
			glbGO.AddComponent<AdsManagerCustom>();
		}
		
		Persistent persistent = glbGO.GetComponent<Persistent>();
		gameClient = persistent.gameClient;

		// adsManager is only assigned when ads grant lives; the video and connection methods below
		// use it and need this setting.
		if (gameClient.GetAdsEnabledLives() == false){
			sunsBox.SetActive(false);
		} else {
			adsManager = glbGO.GetComponent<AdsManagerCustom>();
			sunsBox.SetActive(true);
		}

		// Clients that sell lives without ads still show the suns counter.
		if (gameClient.GetIAPOnly()){
			sunsBox.SetActive(true);
		}
		
		if (persistent.clientSpecific){
			tutorial.SetClient();
		}

		if (gameClient.GetSocialLinkAndroid() != string.Empty){
			socialLinkGO.SetActive(true);
		}

		// Every social item starts hidden; the three link icons come back only when the client has
		// a facebook link.
		SocialMediaPanelDisableAll();
		string cnSocial = gameClient.GetSocialLink("facebook");
		if (cnSocial != null){
			SocialMediaPanelEnableLinks();
		}

		// Client values replace the field defaults for the demo flag, publisher ids, restore
		// period and second life cap.
		isUnlockableDemo = gameClient.GetIsUnlockableDemo();
		publishIosId = gameClient.GetIosPublisherId();
		publishAndroidId = gameClient.GetAndroidPublisherId();
		lifeRestoreTimeStart = gameClient.GetLifeRestoreTime();
		maxLivesLevel2 = gameClient.GetMaxLivesLevel2();
		maxLivesLevel2LevelId = gameClient.GetMaxLivesLevel2LevelId();
		
		// When purchases are enabled, both this branch and the next switch the out-of-lives popup
		// to the purchase version; the purchase-only case also hides its watch-a-video button.
		if ((gameClient.GetIAPEnabled()) && (gameClient.GetAdsEnabledLives())){
			//ads and iap = yellow level popup
			uiAdsNoChoice = uiAdsNoChoiceIAP;
			iapWorldIcon.SetActive(true);
		}

		if ((gameClient.GetIAPEnabled()) && (gameClient.GetIAPOnly())){
			//no ads and iap = purple level popup!
			uiAdsNoChoice = uiAdsNoChoiceIAP;
			print("HIDE WATCH A VIDEO");
			uiAdsNoChoice.gameObject.transform.Find("WatchAVideo").gameObject.SetActive(false);
			iapWorldIcon.SetActive(true);
		}

		// The language comes from forceLanguage if set, otherwise from the device culture if
		// supported, otherwise from the client's language setting; each path can also show a
		// Chinese social box for certain SDK ids.
		languageManager = LanguageManager.Instance;

		//NOTE: zh-CHS is language, zh-Hans is device!!
		if (forceLanguage != string.Empty){
			net.SendData("force language: '"+forceLanguage+"'");
			languageManager.ChangeLanguage(forceLanguage);
			if (gameClient.GetSDK() == "dorsalio" && forceLanguage == "zh-CHS"){
				SocialMediaPanelEnableText();
			}
            if ((gameClient.GetSDK() == "huawei") || (gameClient.GetSDK() == "ly")){
                SocialMediaPanelEnableTextMainland();
            }
		} else {
			SmartCultureInfo currentCulture = languageManager.GetDeviceCultureIfSupported();
			if (currentCulture != null){
				// Lowercasing lets both separators match; Chinese script variants become zh-CHS or
				// zh-CHT before the client filter, and other languages are filtered under their
				// own culture code.
				string cLang = currentCulture.languageCode.ToLower();
				
				net.SendData("language supported is: " + cLang);
				string ch_mode = string.Empty;
				if ((cLang == "zh_hans") || (cLang == "zh-hans")){
					ch_mode = "zh-CHS";
				}
				if ((cLang == "zh_hant") || (cLang == "zh-hant") || (cLang == "zh-hant_hk")){
					ch_mode = "zh-CHT";
				}

				if (ch_mode != string.Empty){
					net.SendData("using special: " + ch_mode);
					ch_mode = gameClient.FilterLanguage(ch_mode);
				} else {
					ch_mode = gameClient.FilterLanguage(currentCulture.languageCode);
				}

				//---------------
				//dorsalio hack
				if (gameClient.GetSDK() == "dorsalio" && ch_mode == "zh-CHS"){
					SocialMediaPanelEnableText();
				}
                //huawei hack (last minute): add chinese social channel box also for huawei:
                if ((gameClient.GetSDK() == "huawei") || (gameClient.GetSDK() == "ly")){
                    SocialMediaPanelEnableTextMainland();
                }
				//---------------
				if (ch_mode == string.Empty){
					// An empty code after filtering makes the device culture object itself the
					// language.
					languageManager.ChangeLanguage(currentCulture);
				} else {
					languageManager.ChangeLanguage(ch_mode);	
				}
				
			} else {
				//NOTE: we are using lang setting from client now.
				string s_lang = gameClient.GetLanguage();

				//--------------
				//2. IF IOS specific chinese ones -> set language ONLY (and filter)
				if (Application.systemLanguage == SystemLanguage.ChineseSimplified){
					s_lang = "zh-CHS";
				} else if (Application.systemLanguage == SystemLanguage.ChineseTraditional){
					s_lang = "zh-CHT";
				}
				//---------------
				//3. Handle DORSALIO APP + android chinese workaround here
				if (gameClient.GetSDK() == "dorsalio" && s_lang == "zh-CHS"){
					SocialMediaPanelEnableText();
				}
				//---------------
				//4. Handle Huawei SDK chinese language (which is not Chines MainLand)
				if ((gameClient.GetSDK() == "huawei") || (gameClient.GetSDK() == "ly")){
					SocialMediaPanelEnableTextMainland();
				}

				//FINAL: FILTER s_lang (both android and ios (zh-CHS and zh-CHT))
				s_lang = gameClient.FilterLanguage(s_lang);
				//---------------
				languageManager.ChangeLanguage(s_lang);
			}
		}

		LoadIAPPrefs();
        
		// A missing key reads 0, so a fresh install starts with no levels reached.
		flagCount = PlayerPrefs.GetInt("FlagCount");
        
		SetUpgradeDone();
        
		// Needs sunsBox, iapWorldIcon and videoWatchButton, all found earlier in this method.
		FixIAPButtonsStates();

		iapBuyButton.Hide();

		// Replaces GameStory.gameStory with the expanded array that GetStory and IsCheckPoint
		// index by level.
		ExpandGameStory(GameStory.gameStoryFull);

        
		// A pool already in the scene is reused; otherwise one is created from poolPrefab and
		// loaded at once before it is linked to this controller.
		if (poolObject == null){
			poolObject = (GameObject)Instantiate(poolPrefab);
			poolObject.name = "BlockPool";
			poolObject.GetComponent<BlockPool>().InstantLoad();
		}
		
		blockPool = poolObject.GetComponent<BlockPool>();
		blockPool.LinkGc(this);
		blockPool.LinkTakeGhostParticle();
		
		LoadLastLevelStoryId();
	}

    /// <summary>
    /// The free-suns button is only offered while the promo reward is unclaimed (-1) and the
    /// client's promo code matches.
    /// </summary>
    public void ShowAddFreeSunsButton(){
        if ((iapStarterPack10Lives == -1) && (gameClient.GetPromo1BundleCode() == ".promo1")){
            iapPromo1GetFreeSuns.SetActive(true);
        }
    }

    /// <summary>
    /// Claiming marks the reward as taken and grants 10 lives with force, so they can exceed the
    /// cap; the button is hidden whether or not anything was granted.
    /// </summary>
    public void AddFreeSuns(){
        if ((iapStarterPack10Lives == -1) && (gameClient.GetPromo1BundleCode() == ".promo1")){
            iapStarterPack10Lives = 1;
            PlayerPrefs.SetInt("iapStarterPack10Lives",1);

			//this is copied from implementation of Success IAP BUY:
			BuySuns(10);
			iapPromo1Msg1.ShowDelayed();

        }
        iapPromo1GetFreeSuns.SetActive(false);
    }

	/// <summary>
	/// Each bought item greys out its shop button so it cannot be bought twice; unlimited lives
	/// also hides the suns counter, the world icon and the video button.
	/// </summary>
	private void FixIAPButtonsStates(){
		//disable MaxLives texture on shop window (we cannot buy same IAP twice)
		if (iapUserMaxLives != -1){
			DisableIAPButton("IAP3");
		}

		//disable RestoreTime texture on shop window (we cannot buy same IAP twice)
		if (iapRestoreTime != -1){
			DisableIAPButton("IAP4");
		}

		//disable sunlimit if bought top lives (we cannot buy same IAP twice)
		if (iapUnlimitedLives != -1){
			sunsBox.SetActive(false);
			iapWorldIcon.SetActive(false);
			videoWatchButton.SetActive(false);
		}

		if (!gameClient.GetAdsEnabledRestoreSingleLife()){
			videoWatchButton.SetActive(false);
		}
	}

	/// <summary>
	/// Each level appears levelExtends + 1 times so that array index equals level number. For
	/// example, levels A, B, C with extends 0, 2, 1 give 1 + 3 + 2 = 6 entries: A, B, B, B, C, C.
	/// </summary>
	private void ExpandGameStory(Level[] gs){
		int storyItemsCount = 0;
		for (int i = 0; i < gs.Length; i++){
			storyItemsCount += gs[i].levelExtends + 1;
		}

		Level[] newStory = new Level[storyItemsCount];

		int newItemIndex = 0;
		for (int i = 0; i < gs.Length; i++){
			for (int j = 0; j <= gs[i].levelExtends; j++){ //each item times # of extends.
				newStory[newItemIndex] = gs[i];
				newItemIndex += 1;
			}
		}

		GameStory.gameStory = newStory;
	}

    /// <summary>
    /// Runs after every Awake, so the objects found there are ready. It finds the HUD, loads the
    /// start level and audio settings, configures the options menu, then boots the block machine
    /// before the first resetScene.
    /// </summary>
    private void Start(){
		QualitySettings.vSyncCount = 0;
		LoadTutorialPrefs();
		uiIAPWorld.gameObject.SetActive(false);
		MusicBouttonImage = GameObject.Find("/Canvas/DeleteProgression/Music/ButtonMusic").GetComponent<Image>();
		SoundsBouttonImage = GameObject.Find("/Canvas/DeleteProgression/Sounds/ButtonSounds").GetComponent<Image>();
		ButtonRight = GameObject.Find("/Canvas/DeleteProgression/Replay/ButtonRight").GetComponent<Image>();
		ButtonLeft = GameObject.Find("/Canvas/DeleteProgression/Replay/ButtonLeft").GetComponent<Image>();
		OverGO = GameObject.Find("Over");
		OverPause = GameObject.Find("/MainCamera/FollowCamera/OverPause");
		animOverPause = OverPause.GetComponent<Animator>();
		OverPause.SetActive(false);
        
		CheckpointNumber = GameObject.Find("CheckpointNumber").GetComponent<Text>();
		flagButton = GameObject.Find("FlagButton");
        
		scoreBox = GameObject.Find("Points");
		scoreText = scoreBox.GetComponent<Text>();
        
		BouncescoreBox = GameObject.Find("Bounces");
		BouncescoreText = BouncescoreBox.GetComponent<Text>();
		BouncescoreBox.SetActive(false);

		animatorPoints = scoreBox.GetComponent<Animator>();
		animatorBounce = BouncescoreBox.GetComponent<Animator>();
		iapPromo1Msg1.SetTextKey("iap_promo1_desc2");


		// -1 takes the saved target level and caps it at flagCount.
		if (ForceLevel == -1){
			userTargetLevel = PlayerPrefs.GetInt("TargetLevel");
			FixMaxUserTargetLevel();
		} else {
			PlayerPrefs.SetInt("TargetLevel",ForceLevel);
			userTargetLevel = PlayerPrefs.GetInt("TargetLevel",ForceLevel);
			PlayerPrefs.SetInt("TargetLevel",flagCount);
		}
		
		currentLevel = userTargetLevel;
		
        // Applies unlimited lives quietly, with no popup and no sound.
        if (forceUnlimitedLives){
            BuyUnlimitedLivesSuccess(true);
        }

		audioplayer = GameObject.Find("AudioPlayer");
		soundManager = (AudioManage)audioplayer.GetComponent(typeof(AudioManage));

		LoadAudioPrefs();

		sun = GameObject.Find("CircleSun").GetComponent<Sun>();
		//set bm cleanup x
		bm.SetCleanupAuto(mainCamLogic.GetMaxFrustumWidth()/2);

		//IAP init
		DelButton = GameObject.Find("DeleteProgression");
		// Looks the button up again under the options menu, replacing the object Awake found.
		videoWatchButton = DelButton.transform.Find("GainSun").gameObject;

		if (!gameClient.GetEnableRating()){
			DelButton.transform.Find("Rate").gameObject.SetActive(false);
		}

        DelButton.transform.Find("Restore").gameObject.SetActive(false);
		setBehaviorAndroid();

		// Leaderboards are kept only when the client enables both Google Play Games and
		// leaderboards.
		if (!gameClient.GetAndroidGp()){
			DelButton.transform.Find("LeaderBoards").gameObject.SetActive(false);
		}
		
		if (!gameClient.GetLeaderboardEnabled()){
			DelButton.transform.Find("LeaderBoards").gameObject.SetActive(false);
		}

		// Hidden only after the lookups above, because GameObject.Find does not return inactive
		// objects; ShowdeletepPrefs turns it on again through this stored reference.
		DelButton.SetActive(false);

		CheckpointNumber.text = userTargetLevel.ToString();

		bm.Boot();

		// Lives earned while the app was closed are credited before the first scene reset shows
		// the counter.
		RestoreTimeAndLives();

		// firstPlay keeps PersistStats in the first resetScene from reporting to leaderboards at
		// startup.
		firstPlay = true;
		resetScene();
		firstPlay = false;

		PauseGame(false);

		// Runs for the lifetime of this component, rechecking the world icon every 5 real seconds.
		StartCoroutine(StatusCheck());

        if (gameClient.GetSDK() == "ly"){
            Helpers.InitLYSDK();
        }

	}
	
	private void RestoreTimeAndLives(){
		// Offline regeneration: wall-clock seconds since the last save or restore plus the part of
		// the current countdown already used up. Example with a 180 s period, 100 s left on save and
		// 400 s away: 400 + 80 = 480 s, so 2 lives and a new countdown of 180 - 120 = 60 s.
		float secondsPassed = (float)(GetTs()-lastPlayTs) + (lifeRestoreTimeStart-lifeRestoreTimeCurrent);
		float modTime = Mathf.Round(secondsPassed % lifeRestoreTimeStart);
		// The clamp keeps the cast inside sbyte; IncLives without force then limits the gain to
		// the current cap.
		sbyte restoreLives = (sbyte)Mathf.Clamp(secondsPassed / lifeRestoreTimeStart, 0, sbyte.MaxValue);
		IncLives(restoreLives, false);
		lifeRestoreTimeCurrent = lifeRestoreTimeStart - modTime;
		lastPlayTs = GetTs();
		SetLivesText();
	}

	public string GetText(string msgKey){
		return languageManager.GetTextValue(msgKey);
	}
    
	/// <summary>
	/// A negative target keeps the current level, and only a level that is also negative is raised
	/// to 0.
	/// </summary>
	private void LoadStartCheckpoint(){
        if (userTargetLevel >= 0){
			currentLevel = userTargetLevel;
        } else if (currentLevel < 0){
            currentLevel = 0;
        }
    }
    
	public int GetCurrentStory(){
		return currentStory;
	}

	public int GetCurrentLevel(){
		return currentLevel;
	}
    
	public string GetCurrentLevelTitle(){
        return (currentLevel).ToString();
    }

	/// <summary>
	/// A bought maximum wins over everything else. With the defaults, targets 0 to 7 get 3 lives
	/// and target 8 or higher gets 5.
	/// </summary>
	public sbyte GetCurrentMaxLives(){
		if (iapUserMaxLives >= 0){
			return (sbyte)iapUserMaxLives;
		}
		// From maxLivesLevel2LevelId on, the higher limit applies.
		if (userTargetLevel >= maxLivesLevel2LevelId){
			return maxLivesLevel2;
		}
		return maxLives;
	}

	public bool IsOnFirstLevel(){
		return flagCount == 0;
	}

	public bool IsPremium(){
		return iapAllLevelsUnlocked == 1;
	}

	public int GetUserTargetLevel(){
		return userTargetLevel;
	}

	/// <summary>
	/// When the player passes their best level (for example target 4 with flagCount 4 becomes 5),
	/// flagCount follows and the remembered story entry is cleared. With rateShowFrequency 10 the
	/// modulo test is true at 10, 20, 30 touches, and the rating window opens 8 s later.
	/// </summary>
	public void IncFlagCount(){
		flagTouchedCount++;
		userTargetLevel++;
		if (userTargetLevel > flagCount){
			flagCount++;
			PlayerPrefs.SetInt("FlagCount",flagCount);
			lastLevelStoryId = -1;
		}

		if (gameClient.GetEnableRating() && rateDone == 0 && (flagTouchedCount + rateShowFrequency) % rateShowFrequency == 0){
			Invoke("ShowRateWindow", 8f);
		}

		SetFlagCountText();
		PlayerPrefs.SetInt("TargetLevel",userTargetLevel);
		animatorFlag.Play("PlusOneflag", -1, 0f);
		HideHudElements();
		StartCoroutine(ReplaceBlocks());
	}

	/// <summary>
	/// Sets a hard pause, freezes the sun's physics, lifts it to y = 60 over 1.5 s and moves the
	/// blocks out from the flag's root x. Physics comes back after 5 s, while hardPause is only
	/// cleared by ResumeAfterLevelChange.
	/// </summary>
	private IEnumerator ReplaceBlocks(){
		hardPause = true;
		bm.Pause();
		sun.rb.velocity = new Vector2(0f, 0f);
		sun.rb.isKinematic = true;
		sun.StopBigFlame();
		sun.StopFlame();
		LeanTween.move(sun.gameObject, new Vector3(sun.transform.position.x, 60f, sun.transform.position.z), 1.5f).setEase(LeanTweenType.easeOutQuad);
		bm.MoveOut(lastTouchedFlag.GetParent().GetRootGO().transform.position.x);
		Invoke("ResumeAfterLevelOut", 5f);
		yield return null;
	}

	public void ResumeAfterLevelChange(){
		ShowHudElements();
		hardPause = false;
	}

	public bool IsHardPaused(){
		return hardPause;
	}

	private void ResumeAfterLevelOut(){
		sun.rb.isKinematic = false;
	}

	/// <summary>
	/// A negative envId keeps the current ambiance; the death floor height is always applied.
	/// </summary>
	public void SetEnvironment(){
		if (bm.currentLvlInfo.envId >= 0){
			ambianceController.Change(bm.currentLvlInfo.envId);
		}
		deathFloor.Fix(bm.currentLvlInfo.deathFloorHeight);
	}

	public void SetLastTouchedFlag(Flag f){
		lastTouchedFlag = f;
	}

	public Flag GetLastTouchedFlag(){
		return lastTouchedFlag;
	}

	/// <summary>
	/// Only the horizontal position is checked. With camera x 0, a frustum width of 20 and scale 1,
	/// the visible range is the open interval -10 to 10; scale 2 widens it to -20 to 20.
	/// </summary>
	public bool IsVisible(Vector3 point, float scale){
		Vector2 frustumSize = mainCamLogic.GetFrustumSize(Mathf.Abs(Camera.main.transform.position.z));
		float rightEdge = Camera.main.transform.position.x + frustumSize.x / 2f * scale;
		float leftEdge = Camera.main.transform.position.x - frustumSize.x / 2f * scale;
		if (point.x < rightEdge && point.x > leftEdge){
			return true;
		}
		return false;
	}

	private void Update(){
		// At 0 or below, one life is added and the timer restarts; when lives are full the timer
		// stays at or below 0 until DecLives resets it.
		if (lifeRestoreTimeCurrent <= 0f){
			sbyte currentMaxLives = GetCurrentMaxLives();
			if (currentLives < currentMaxLives){
				lifeRestoreTimeCurrent = lifeRestoreTimeStart;
				IncLives(1, false);
			}
		} else {
			lifeRestoreTimeCurrent -= Time.unscaledDeltaTime;
		}

		// Ignored entirely while input is blocked by the back pause.
		if (Input.GetMouseButtonDown(0) && !inputBlocked){
			if (!gameon){
				// The run only starts when no tutorial timer, scene fade, modal window or options
				// menu is active and the pointer is not over a UI element.
				if (!tutorial.IsTimerEnabled() && isReady && !showingModalWindow && !DelButton.activeSelf && !EventSystem.current.IsPointerOverGameObject()){
					if (Time.timeScale == 0f){
						tutorial.HideBox();
					}
					// Level 0 shows the control hint; players with at least two flags who never
					// saw shrink and grow get that hint; everyone else gets the back and forward
					// hint.
					if (userTargetLevel == 0){
						tutorial.ShowControls(false);
					} else if (!tutorial.shrinkGrowDone && flagCount >= 2){
						tutorial.ShowShrinkGrowToOldUsers(false);
					} else {
						tutorial.ShowBackForwardToOldUsers(false);
					}
					gameon = true;
					sun.Launch();
					if (!tutorial.isEnabled){
						ShowHudElements();
					}
				}
			} else if (tutorial.canHideEverywhere && !tutorial.IsTimerEnabled()){
				tutorial.HideBoxEverywhere();
			} else if (tutorial.isEnabled && tutorial.canHide && !DelButton.activeSelf && !rateWindow.isEnabled() && !showingModalWindow && Time.timeScale == 0f){
				tutorial.HideBox();
			} else if (focusedWindow != null){
				StartCoroutine(HideFocusedWindowDelay());
			}
		}

		// The "ly" SDK handles exit itself; other clients either ask for confirmation (unless the
		// options menu is open) or quit at once.
		if (Input.GetKeyDown(KeyCode.Escape)){
			if (gameClient.GetSDK() == "ly"){
				print("quit lysdk");
				Helpers.ExitLYSDK();
			} else if (gameClient.GetQuitConfirm()){
				if (!DelButton.activeSelf){
					uiQuit.Show();
				}
			} else {
				Application.Quit();
			}
		}
	}

	public void CloseAllWindowsAndResume(){
		tutorial.HideBoxForce();
		deletePlayerPrefsNO();
	}

	public GameObject GetCurrentWindow(){
		return tutorial.currentTextBox;
	}

	public IUIBasic GetFocusedWindow(){
		return focusedWindow;
	}

	public void SetFocusedWindow(IUIBasic win){
		focusedWindow = win;
	}

	/// <summary>
	/// The icon is flipped by comparing sprites, while the music state itself is kept by
	/// soundManager.
	/// </summary>
	public void ToggleMusic(){
		if (MusicBouttonImage.sprite == OnSound){
			MusicBouttonImage.sprite = OffSound;
		} else {
			MusicBouttonImage.sprite = OnSound;
		}
		soundManager.MusicToggle();
	}

	/// <summary>
	/// Both volume setters are called after the flag changes so they pick up the new state.
	/// </summary>
	public void ToggleSounds(){
		if (!soundManager.SoundOff){
			soundManager.SoundOff = true;
			SoundsBouttonImage.sprite = OffSound;
			soundManager.SetVolumeFeather();
			soundManager.SetVolumeBack();
		} else {
			soundManager.SoundOff = false;
			SoundsBouttonImage.sprite = OnSound;
			soundManager.SetVolumeFeather();
			soundManager.SetVolumeBack();
		}
	}

	public void IncBlockTouchCount(){
		blockTouchCount++;
		Stats.blockTouchCount++;
		ShowBounces();
	}

	/// <summary>
	/// Stats are always saved. Leaderboards are only reached after the first reset, and on the very
	/// first check the report goes ahead regardless of PlatformUtils.Supported. Later it needs that
	/// support, and an unauthenticated player is signed in first.
	/// </summary>
	private void PersistStats(){
		Stats.Save();
		if (gameClient.GetLeaderboardEnabled() && !firstPlay){
			int gpgInstallChecked = PlayerPrefs.GetInt("gpgInstallChecked", 0);
			bool canReport = false;
			if (gpgInstallChecked == 0){
				PlayerPrefs.SetInt("gpgInstallChecked", 1);
				PlayerPrefs.Save();
				canReport = true;
			} else if (PlatformUtils.Supported){
				print("GPG supported.");
				canReport = true;
			} else {
				print("GPG NOT supported.");
			}

			if (canReport){
				if (!PlayGamesPlatform.Instance.IsAuthenticated()){
					Social.localUser.Authenticate(new Action<bool>(ReportScoreCallback));
				} else {
					ReportScore();
				}
			}
		}
	}

	private void ReportScoreCallback(bool success){
		if (success){
			ReportScore();
		}
	}

	private void ShowLeaderboardCallback(bool success){
		if (success){
			Social.ShowLeaderboardUI();
		} else {
			net.SendData("Showlboard: Failed to authenticate");
		}
	}

	private void ReportScore(){
		Social.ReportScore(Stats.blockTouchCount, platformLeaderboardTopBouncers, PersistCallback);
	}

	/// <summary>
	/// The flag score is only sent after the bounce score was accepted.
	/// </summary>
	private void PersistCallback(bool result){
		if (result){
			print("success!!!");
			Social.ReportScore(flagCount, platformLeaderboardTopFlags, (bool success) => {
				print("top flags success");
			});
		} else {
			print("fail!!!");
		}
	}

	/// <summary>
	/// Fades the overlay to OverStartColor over 3.5 s and runs OnSceneReady when done. Zeroing the
	/// score through AddPoints also refreshes its text and Stats.ghostCount.
	/// </summary>
	public void Restart(){
		ShowBounces();
		blockTouchCount = 0;
		if (!soundManager.MusicOff){
			soundManager.PlaySound(startsong);
		}
		gameon = false;
		currentKilometer = 0;
		traveledDistance = 0f;
		sun.Reset();
		mainCamLogic.InstantTrack();
		HideHudElements();
		LeanTween.color(OverGO, OverStartColor, 3.5f).setOnComplete(new Action(OnSceneReady)).setEase(LeanTweenType.linear);
		PauseGame(false);
		AddPoints(score * -1);
		SetLivesText();
	}

	/// <summary>
	/// Shows the HUD and checks lives only after the intro; otherwise it returns at once and
	/// OnIntroDone runs it later.
	/// </summary>
	private void OnSceneReady(){
		if (!introDone){
			return;
		}
		ShowAddFreeSunsButton();
		isReady = true;
		CheckLives();
		ShowHudElements();
		OverGO.SetActive(false);
	}

	public bool IsInputBlocked(){
		return inputBlocked;
	}

	public void SetInputBlocked(bool input){
		inputBlocked = input;
	}

	/// <summary>
	/// Blocks input, pauses time and sets hardPause; OnHideBackPause undoes all three.
	/// </summary>
	public void ShowBackPause(){
		inputBlocked = true;
		OverPause.SetActive(true);
		PauseGame(true);
		hardPause = true;
	}

	public void OnShowBackPauseEnd(){
		OnShowBackPause(OnShowBackPauseParam);
	}

	/// <summary>
	/// Only sets the animator's end flag; the cleanup happens in OnHideBackPause.
	/// </summary>
	public void HideBackPause(){
		animOverPause.SetBool("end", true);
	}

	/// <summary>
	/// Real-time wait, so it still finishes while timeScale is 0; the window is checked again
	/// because it may have been cleared in the meantime.
	/// </summary>
	private IEnumerator HideFocusedWindowDelay(){
		yield return new WaitForSecondsRealtime(0.3f);
		if (focusedWindow != null){
			focusedWindow.Hide();
		}
	}

	public void OnHideBackPause(){
		animOverPause.SetBool("end", false);
		animOverPause.Play("PauseOver", -1);
		OverPause.SetActive(false);
		inputBlocked = false;
		hardPause = false;
		// If the no-connection window is showing, the world purchase window is also closed.
		if (uiNoConnection.IsShowing()){
			HideIAPWorld();
		}
	}

	public void AddTraveled(float dist){
		traveledDistance += dist;
	}

	public bool IsStart(){
		return currentKilometer == 0;
	}

	public void SetNewCheckPoint(){
		traveledDistance = 0f;
	}

	public void ResetToNextLevel(){
		traveledDistance = 0f;
		currentLevel++;
	}

	/// <summary>
	/// With traveledDistance 57 and kilometerFactor 10, the kilometer is 5, which reaches a
	/// checkpoint when the current entry's kmLength is 5 or less.
	/// </summary>
	public bool IsCheckPoint(){
		currentKilometer = Mathf.FloorToInt(traveledDistance / kilometerFactor);
		if (currentKilometer >= GameStory.gameStory[currentStory].kmLength){
			return true;
		}
		return false;
	}

	public float GetDifficulty(){
		return difficulty;
	}

	/// <summary>
	/// In the expanded array, entry i matches levels i through i + levelExtends, and the first
	/// match wins. Beyond the end, a story is drawn from 1 to Length - 1 (the int range excludes
	/// its upper bound, so entry 0 is never drawn) and is kept so later reloads reuse it.
	/// </summary>
	public Level GetStory(){
		gameStoryEnded = false;
		for (int i = 0; i < GameStory.gameStory.Length; i++){
			if (currentLevel >= i && currentLevel <= i + GameStory.gameStory[i].levelExtends){
				currentStory = i;
				if (currentStory >= GameStory.gameStory.Length){
					print("gamestory is ended");
					gameStoryEnded = true;
				}
				return GameStory.gameStory[i];
			}
		}

		gameStoryEnded = true;
		int storyId = 0;
		if (IsLastLevel()){
			if (lastLevelStoryId == -1){
				storyId = UnityEngine.Random.Range(1, GameStory.gameStory.Length);
			} else {
				storyId = lastLevelStoryId;
			}
		} else if (lastPlayedStoryId == -1){
			storyId = UnityEngine.Random.Range(1, GameStory.gameStory.Length);
			lastPlayedStoryId = storyId;
		} else {
			storyId = lastPlayedStoryId;
		}

		// Caps a remembered id that no longer fits the current array.
		if (storyId > GameStory.gameStory.Length - 1){
			storyId = GameStory.gameStory.Length - 1;
		}
		currentStory = storyId;
		return GameStory.gameStory[storyId];
	}

	/// <summary>
	/// Nothing is shown while the sun is dead or before the intro; the suns counter follows the
	/// same client rules as in Awake.
	/// </summary>
	public void ShowHudElements(){
		if (!sun.alive || !introDone){
			return;
		}
		flagButton.SetActive(true);
		scoreBox.SetActive(true);
		if ((gameClient.GetAdsEnabledLives() && iapUnlimitedLives != 1) || gameClient.GetIAPOnly()){
			sunsBox.SetActive(true);
		}
		if (gameClient.GetStatsBouncesEnabled()){
			BouncescoreBox.SetActive(true);
		}
		if (ShouldShowIAPWorldIcon()){
			ShowIAPWorldIcon();
		}
	}

	/// <summary>
	/// Every condition must hold, including being past level 0 and not being in a hard pause or an
	/// open options menu.
	/// </summary>
	public bool ShouldShowIAPWorldIcon(){
		return iapUnlimitedLives == -1 && gameClient.GetIAPEnabled() && sun.alive && introDone && isReady && !DelButton.activeSelf && !tutorial.IsCurrentShowingSlide() && !hardPause && userTargetLevel > 0;
	}

	public void HideIAPWorldIcon(){
		iapWorldIcon.SetActive(false);
	}

	public void ShowIAPWorldIcon(){
		iapWorldIcon.SetActive(true);
	}

	/// <summary>
	/// Hides the whole HUD; the suns counter is left alone when ads do not grant lives.
	/// </summary>
	public void HideHudElements(){
		flagButton.SetActive(false);
		scoreBox.SetActive(false);
		BouncescoreBox.SetActive(false);
		if (gameClient.GetAdsEnabledLives()){
			sunsBox.SetActive(false);
		}
		if (gameClient.GetStatsBouncesEnabled()){
			BouncescoreBox.SetActive(false);
		}
		if (gameClient.GetIAPEnabled()){
			iapWorldIcon.SetActive(false);
		}
		HideIAPWorldIcon();
	}

	public void HideHudScore(){
		scoreBox.SetActive(false);
		if (gameClient.GetAdsEnabledLives() || gameClient.GetIAPOnly()){
			sunsBox.SetActive(false);
		}
	}

	/// <summary>
	/// Opens the options menu paused and greys the arrows at the ends of the range. For example,
	/// with flagCount 3, level 0 greys the left arrow and level 3 greys the right one.
	/// </summary>
	public void ShowdeletepPrefs(){
		if (!btnOptionsEnabled || showingModalWindow){
			return;
		}
		soundManager.PauseAllSounds(true);
		if (Time.timeScale == 0f){
			tutorial.HideBoxForce();
		}
		HideHudElements();
		DelButton.SetActive(true);
		selectUserTargetLevel = userTargetLevel;
		HideSocialMediaPanel();
		HidecmgeMap();

		if (selectUserTargetLevel == 0 && flagCount == 0){
			ButtonRight.color = GrayArrowColor;
			ButtonLeft.color = GrayArrowColor;
		} else if (selectUserTargetLevel > 0 && selectUserTargetLevel < flagCount){
			ButtonRight.color = ActiveArrowColor;
			ButtonLeft.color = ActiveArrowColor;
		} else if (selectUserTargetLevel == 0 && flagCount > 0){
			ButtonRight.color = ActiveArrowColor;
			ButtonLeft.color = GrayArrowColor;
		} else {
			ButtonRight.color = GrayArrowColor;
			ButtonLeft.color = ActiveArrowColor;
		}
		CheckpointNumber.text = selectUserTargetLevel.ToString();
		PauseGame(true);
	}

	private void EnableTutorial(){
		tutorial.isEnabled = true;
		tutorial.HideBox();
	}

	/// <summary>
	/// Sets tutorial to null, which makes IsTutorialEnabled report false.
	/// </summary>
	private void DisableTutorial(){
		tutorial = null;
		PlayerPrefs.SetInt("TutorialEnabled", 0);
	}

	public bool IsTutorialEnabled(){
		return tutorial != null;
	}

	private void SetLivesText(){
		sunsText.text = currentLives.ToString();
	}

	/// <summary>
	/// For example, target 2 with flagCount 5 shows "2/5", equal values show "5", and after the
	/// story ends it shows the target over the last entry index.
	/// </summary>
	private void SetFlagCountText(){
		string flagCountText = flagCount.ToString();
		string targetText = flagCount.ToString();
		if (userTargetLevel != flagCount){
			targetText = userTargetLevel.ToString();
		}

		if (gameStoryEnded){
			flagText.text = targetText + "/" + (GameStory.gameStory.Length - 1);
		} else if (userTargetLevel != flagCount){
			flagText.text = userTargetLevel.ToString() + "/" + flagCountText;
		} else {
			flagText.text = flagCountText;
		}
	}

	public void SetFlagCount(int fCount){
		flagText.text = fCount.ToString();
		flagCount = fCount;
	}

	/// <summary>
	/// Removes progress, rating and tutorial keys but keeps purchase, audio and lives keys. It then
	/// resets the matching fields, sets firstLaunch so the intro plays again, and reloads the
	/// scene.
	/// </summary>
	public void deletePlayerPrefs(){
		print("DELETE player prefs");
		net.SendData("DELETE PLAYER PREFS!");
		PlayerPrefs.DeleteKey("TargetLevel");
		PlayerPrefs.DeleteKey("LastLevelStoryId");
		PlayerPrefs.DeleteKey("LastPlayedStoryId");
		PlayerPrefs.DeleteKey("rateDone");
		PlayerPrefs.DeleteKey("flagTouchedCount");
		PlayerPrefs.DeleteKey("TutorialEnabled");
		PlayerPrefs.DeleteKey("FlagCount");
		PlayerPrefs.DeleteKey("tuto_birdControlDone");
		PlayerPrefs.DeleteKey("tuto_powerFlameDone");
		PlayerPrefs.DeleteKey("tuto_backForwardDone");
		PlayerPrefs.DeleteKey("tuto_shrinkGrowDone");
		PlayerPrefs.Save();
		Stats.Delete();
		Stats.blockTouchCount = 0;
		ShowBounces();
		rateDone = 0;
		flagTouchedCount = 0;
		userTargetLevel = 0;
		lastLevelStoryId = -1;
		lastPlayedStoryId = -1;
		SetFlagCount(0);
		soundManager.PlayButtonSound();
		Globals.firstLaunch = true;
		DelButton.SetActive(false);
		PauseGame(true);
		reloadScene(0f);
	}

	public void ShowRateWindow(){
		focusedWindow = rateWindow;
		rateWindow.Show();
	}

	public void ShowBuySuccess(){
		iapBuySuccess.Show();
		soundManager.PlayGameSound(soundManager.LevelChange[3], true);
	}

	public void ShowNoRestore(){
		iapNoRestore.Show();
	}

	public void ShowAdsLoading(){
		print("show ads loading hide");
		uiAdsYesNo.Hide();
		uiAdsNoChoice.Hide();
		uiAdsLoading.Show();
	}

	public void ShowAdsYesNoDelayed(){
		uiAdsYesNo.SetReady();
		uiAdsYesNo.ShowDelayed();
		uiAdsLoading.Hide();
	}

	public void ShowAdsYesNo(){
		uiAdsYesNo.SetReady();
		uiAdsYesNo.Show();
		uiAdsLoading.Hide();
	}

	/// <summary>
	/// Sets the close callback first so the queued video is removed once the window closes.
	/// </summary>
	public void HideAdsYesNoConfirm(){
		uiAdsYesNo.OnCloseCallback = new Callback(adsManager.UnqueueVideo);
		uiAdsYesNo.ConfirmAndHide();
	}

	public void HideAdsYesNoCancel(){
		uiAdsYesNo.Hide();
	}

	public void HideAdsLoading(){
		uiAdsLoading.Hide();
	}

	public void HideIAPWorld(){
		if (uiIAPWorld != null && !inputBlocked){
			uiIAPWorld.Hide();
		}
	}

	public void HideIAPWorldNoUnpause(){
		if (uiIAPWorld != null && !inputBlocked){
			uiIAPWorld.Hide();
		}
	}

	/// <summary>
	/// Wires the confirm button to show the ad, routes a failure to the no-connection window, and
	/// has that window's close button reopen this prompt.
	/// </summary>
	public void ShowVideoForCheckpoint(){
		adsManager.OnCannotShowCallback = new Callback(ShowNoConnection);
		uiAdsYesNo.OnConfirmCallback = new VideoCallback(adsManager.Show);
		uiNoConnection.OnCloseCallback = new Callback(ShowAdsYesNo);
		ShowAdsYesNoDelayed();
		soundManager.PlayRandomSound();
	}

	/// <summary>
	/// When connected, the reward either refills lives or adds one, depending on the client. When
	/// offline, closing the no-connection window checks lives again.
	/// </summary>
	public void ShowVideo(){
		if (adsManager.IsConnected()){
			if (gameClient.GetAdsRewardRestoresMaxLives()){
				adsManager.OnCompleteCallback = new Callback(ResetLivesAndClose);
			} else {
				adsManager.OnCompleteCallback = new Callback(AddLifeAndClose);
			}
			adsManager.Show("Add_sun");
			deletePlayerPrefsNO();
		} else {
			uiAdsYesNo.OnCloseCallback = new Callback(adsManager.UnqueueVideo);
			uiNoConnection.OnCloseCallback = new Callback(CheckLives);
			ShowNoConnection();
		}
	}

	/// <summary>
	/// Closes the ad prompts and the options menu before pausing, because deletePlayerPrefsNO
	/// unpauses the game.
	/// </summary>
	public void ShowNoConnection(){
		SetBlockPause(true);
		uiNoConnection.Show();
		uiAdsYesNo.Hide();
		uiAdsNoChoice.Hide();
		deletePlayerPrefsNO();
		PauseGame(true);
	}

	public void HideQuit(){
		uiQuit.Hide();
	}

	public void ConfirmQuit(){
		uiQuit.Confirm();
	}

	public void SetBlockPause(bool block){
		blockPause = block;
	}

	public bool GetBlockPause(){
		return blockPause;
	}

	/// <summary>
	/// Same reward wiring as ShowVideo, but it clears the no-connection close callback and sends
	/// failures back to that window.
	/// </summary>
	public void ShowVideoNoClose(){
		if (gameClient.GetAdsRewardRestoresMaxLives()){
			adsManager.OnCompleteCallback = new Callback(ResetLivesAndClose);
		} else {
			adsManager.OnCompleteCallback = new Callback(AddLifeAndClose);
		}
		uiNoConnection.OnCloseCallback = null;
		adsManager.OnCannotShowCallback = new Callback(ShowNoConnection);
		adsManager.Show("Add_sun");
	}

	/// <summary>
	/// Purchase-only clients only get the popup, with no ad reward wiring.
	/// </summary>
	public void ShowAdsNoChoice(){
		if (gameClient.GetIAPOnly()){
			uiAdsNoChoice.Show();
			return;
		}
		if (gameClient.GetAdsRewardRestoresMaxLives()){
			adsManager.OnCompleteCallback = new Callback(ResetLivesAndClose);
		} else {
			adsManager.OnCompleteCallback = new Callback(AddLifeAndClose);
		}
		uiAdsNoChoice.OnConfirmCallback = new VideoCallback(adsManager.Show);
		uiAdsNoChoice.Show();
	}

	public void ShowIAPLevelsPopupDelayed(){
		Invoke("ShowIAPLevelsPopup", 2f);
	}

	public void ShowIAPLevelsPopup(){
		focusedWindow = iapLevelsWindow;
		iapLevelsWindow.ShowPopup();
	}

	public void ShowIAPLevelsWindow(){
		iapLevelsWindow.ShowMenu();
	}

	public void ShowIAPWorldWindow(){
		uiAdsNoChoice.Hide();
		uiIAPWorld.SetModal(false);
		uiIAPWorld.Show();
	}

	public void OpenSocialLink(){
		Application.OpenURL(gameClient.GetSocialLinkAndroid());
	}

	private IEnumerator RateGameDelayed(){
		yield return new WaitForSecondsRealtime(0.3f);
		RateGame();
	}

	/// <summary>
	/// Marks rating as done before opening the store page for publishAndroidId, so the reminder
	/// does not come back.
	/// </summary>
	public void RateGame(){
		TurnoffRatingReminder();
		Application.OpenURL("market://details?id=" + publishAndroidId);
	}

	public void QuitGame(){
		if (gameClient.GetSDK() == "ly"){
			print("quit lysdk");
			Helpers.ExitLYSDK();
		} else {
			uiQuit.Confirm();
		}
	}

	public void OpenSiteSocialLink(string site){
		Application.OpenURL(gameClient.GetSocialLink(site));
	}

	public void ShowHighScores(){
		Debug.Log("Show highscores.");
		if (!PlayGamesPlatform.Instance.IsAuthenticated()){
			Social.localUser.Authenticate(new Action<bool>(ShowLeaderboardCallback));
		} else {
			ShowLeaderboardCallback(true);
		}
	}

	public void ShowAchievements(){
		Debug.Log("Show achivements.");
		Social.ShowAchievementsUI();
	}

	public void SubmitScore(){
		long highScore = 12345L;
		Social.ReportScore(highScore, "yourLeaderboardIDinQuotes", SocialManager.HighScoreCheck);
	}

	/// <summary>
	/// Zero or fewer lives opens the out-of-lives popup when the client uses lives.
	/// </summary>
	public void CheckLives(){
		if (currentLives <= 0){
			OnOutOfLives();
		}
	}

	/// <summary>
	/// Stats and powers are handled before the level state, and Restart runs before the block
	/// machine reset; the first launch applies ambiance and floor instantly rather than animating
	/// them.
	/// </summary>
	private void resetScene(){
		PersistStats();
		ResetPowers();
		sun.alive = true;
		tutorial.HideBoxForce();
		if (userTargetLevel == 0){
			tutorial.Reset();
			EnableTutorial();
		} else {
			tutorial.isEnabled = false;
		}
		LoadStartCheckpoint();
		Restart();
		bm.ClearAll();
		bm.Reset();
		mainCamLogic.InstantTrack();
		SetFlagCountText();
		if (Globals.firstLaunch){
			tutorial.ShowIntro();
			Globals.firstLaunch = false;
			ambianceController.ChangeInstant(bm.currentLvlInfo.envId);
			deathFloor.InstantFix(bm.currentLvlInfo.deathFloorHeight);
		} else {
			ambianceController.Change(bm.currentLvlInfo.envId);
			deathFloor.Fix(bm.currentLvlInfo.deathFloorHeight);
		}
	}

	private void ResetPowers(){
		if (sun.BackReserveOn){
			sun.BackReserveOn = false;
		}
		if (sun.BackOn){
			sun.resetBack();
		}
		if (sun.FeatherOn){
			sun.StopFeather();
			soundManager.StopFeather();
		}
	}

	/// <summary>
	/// Stamps the current time, so RestoreTimeAndLives measures time away from this save.
	/// </summary>
	private void SaveLives(){
		PlayerPrefs.SetFloat("lifeRestoreTimeCurrent", lifeRestoreTimeCurrent);
		PlayerPrefs.SetString("lastPlayTs", GetTs().ToString("R"));
		PlayerPrefs.SetInt("lives", currentLives);
		if (!pPrefsBufferOn){
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Refills to the current cap, which depends on the target level and on any bought maximum.
	/// </summary>
	private void ResetLives(){
		print("Resetting lives");
		currentLives = GetCurrentMaxLives();
		SaveLives();
		SetLivesText();
	}

	/// <summary>
	/// Looks up the shop button by its child name under the world purchase window.
	/// </summary>
	private void DisableIAPButton(string id){
		uiIAPWorld.transform.Find(id).GetComponent<Button>().interactable = false;
	}

	public void BuyFullVersion(){
		if (gameClient.GetSDK() == "ly"){
			Helpers.PayLYSDK();
		}
	}

	public void BuySunsSuccess(int amount){
		ShowBuySuccess();
		HideBackPause();
		BuySuns(amount);
		HideIAPWorld();
	}

	/// <summary>
	/// Forced, so bought lives can go past the cap; for example, 10 bought with 3 left gives 13 (at
	/// most 127).
	/// </summary>
	public void BuySuns(int amount){
		IncLives((sbyte)amount, true);
		SaveLives();
	}

	/// <summary>
	/// quiet skips the success popup, the refill and closing the window, but still saves the new
	/// cap and updates the buttons.
	/// </summary>
	public void BuyMaxLivesSuccess(int max, bool quiet){
		if (!quiet){
			ShowBuySuccess();
			HideBackPause();
		}
		PlayerPrefs.SetInt("iapUserMaxLives", max);
		DisableIAPButton("IAP3");
		iapUserMaxLives = max;
		PlayerPrefs.Save();
		if (!quiet && currentLives < GetCurrentMaxLives()){
			ResetLives();
		}
		SetLivesText();
		FixIAPButtonsStates();
		if (!quiet){
			HideIAPWorld();
		}
	}

	/// <summary>
	/// Also shortens a running countdown; for example, 150 s left with a new 60 s period becomes 60
	/// s.
	/// </summary>
	public void BuyRestoreTimeSuccess(float rTime, bool quiet){
		if (!quiet){
			ShowBuySuccess();
			HideBackPause();
		}
		PlayerPrefs.SetFloat("iapRestoreTime", rTime);
		DisableIAPButton("IAP4");
		iapRestoreTime = rTime;
		lifeRestoreTimeStart = rTime;
		if (lifeRestoreTimeCurrent > rTime){
			lifeRestoreTimeCurrent = rTime;
		}
		PlayerPrefs.Save();
		if (!quiet && currentLives < GetCurrentMaxLives()){
			ResetLives();
		}
		FixIAPButtonsStates();
		if (!quiet){
			HideIAPWorld();
		}
	}

	/// <summary>
	/// From here on, OnOutOfLives shows nothing and the HUD hides the suns counter.
	/// </summary>
	public void BuyUnlimitedLivesSuccess(bool quiet){
		if (!quiet){
			ShowBuySuccess();
			HideBackPause();
		}
		DisableIAPButton("IAP5");
		PlayerPrefs.SetInt("iapUnlimitedLives", 1);
		iapUnlimitedLives = 1;
		sunsBox.SetActive(false);
		PlayerPrefs.Save();
		FixIAPButtonsStates();
		if (!quiet){
			HideIAPWorld();
		}
	}

	public void ClearIAPMaxLives(){
		PlayerPrefs.SetInt("iapUserMaxLives", -1);
		iapUserMaxLives = -1;
		PlayerPrefs.Save();
	}

	public void ClearIAPRestoreTime(){
		PlayerPrefs.SetFloat("iapRestoreTime", -1f);
		iapRestoreTime = -1f;
		PlayerPrefs.Save();
	}

	public void ClearIAPUnlimitedLives(){
		PlayerPrefs.SetInt("iapUnlimitedLives", -1);
		iapUnlimitedLives = -1;
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Without force, the gain is limited to the room left. For example, cap 5, 3 lives and an
	/// amount of 4 gives min(2, 4) = 2, so 5 lives. If lives already exceed the cap, the gain is
	/// raised to 0 rather than going negative.
	/// </summary>
	public void IncLives(sbyte amount, bool force){
		if (!gameClient.GetAdsEnabledLives() && !gameClient.GetIAPOnly()){
			return;
		}
		if (!force){
			amount = (sbyte)Mathf.Min(GetCurrentMaxLives() - currentLives, amount);
			amount = (sbyte)Mathf.Max(amount, 0);
		}
		currentLives = (sbyte)Mathf.Min(currentLives + amount, sbyte.MaxValue);
		if (currentLives > 0){
			uiAdsNoChoice.Hide();
		}
		SaveLives();
		SetLivesText();
	}

	/// <summary>
	/// Each loss restarts the regeneration countdown from the full period; lives do not go below 0.
	/// </summary>
	public void DecLives(){
		if (!gameClient.GetAdsEnabledLives() && !gameClient.GetIAPOnly()){
			return;
		}
		lifeRestoreTimeCurrent = lifeRestoreTimeStart;
		if (currentLives > 0){
			currentLives--;
		}
		SaveLives();
		SetLivesText();
	}

	private void AddLifeAndClose(){
		print("inclives: addlifeandclose");
		IncLives(1, false);
	}

	private void ResetLivesAndClose(){
		ResetLives();
		uiAdsNoChoice.Hide();
	}

	private void OnOutOfLives(){
		if (gameClient.GetAdsEnabledLives() || gameClient.GetIAPOnly()){
			if (iapUnlimitedLives == -1){
				ShowAdsNoChoice();
			}
		}
	}

	/// <summary>
	/// Uses estimated time so the fade still runs while timeScale is 0; resetScene runs when it
	/// completes.
	/// </summary>
	public void reloadScene(float delay){
		HideHudElements();
		isReady = false;
		sun.BeforeSceneSwitch();
		bm.Pause();
		LeanTween.color(OverGO, OverEndColor, 2f).setDelay(delay).setOnComplete(new Action(resetScene)).setUseEstimatedTime(true);
		OverGO.SetActive(true);
	}

	/// <summary>
	/// Closes the options menu and resumes play, HUD and sounds; several ad and window paths use it
	/// to unpause.
	/// </summary>
	public void deletePlayerPrefsNO(){
		DelButton.SetActive(false);
		HideSocialMediaPanel();
		HidecmgeMap();
		PauseGame(false);
		ShowHudElements();
		soundManager.PauseAllSounds(false);
	}

	/// <summary>
	/// Guarded by activeSelf so the control sound plays only when the button actually appears.
	/// </summary>
	public void ShowControlButton(){
		if (!controlButtonOB.activeSelf){
			controlButton.Enable();
			soundManager.PlayShowControl();
		}
	}

	public void HideControlButton(){
		if (controlButtonOB.activeSelf){
			controlButton.Disable();
		}
	}

	private void SocialMediaPanelDisableAll(){
		SocialMediaPanel.transform.Find("Face").gameObject.SetActive(false);
		SocialMediaPanel.transform.Find("Insta").gameObject.SetActive(false);
		SocialMediaPanel.transform.Find("Twit").gameObject.SetActive(false);
		SocialMediaPanel.transform.Find("ChinaMainLand").gameObject.SetActive(false);
		SocialMediaPanel.transform.Find("ChinaGoogleApple").gameObject.SetActive(false);
	}

	private void SocialMediaPanelWithText(){
		SocialMediaPanel.transform.Find("Face").gameObject.SetActive(false);
		SocialMediaPanel.transform.Find("Insta").gameObject.SetActive(false);
		SocialMediaPanel.transform.Find("Twit").gameObject.SetActive(false);
		SocialMediaPanel.transform.Find("ChinaMainLand").gameObject.SetActive(true);
	}

	private void SocialMediaPanelEnableLinks(){
		SocialMediaPanel.transform.Find("Face").gameObject.SetActive(true);
		SocialMediaPanel.transform.Find("Insta").gameObject.SetActive(true);
		SocialMediaPanel.transform.Find("Twit").gameObject.SetActive(true);
	}

	private void SocialMediaPanelWithLinks(){
		SocialMediaPanel.transform.Find("Face").gameObject.SetActive(true);
		SocialMediaPanel.transform.Find("Insta").gameObject.SetActive(true);
		SocialMediaPanel.transform.Find("Twit").gameObject.SetActive(true);
		SocialMediaPanel.transform.Find("ChinaMainLand").gameObject.SetActive(false);
		SocialMediaPanel.transform.Find("ChinaGoogleApple").gameObject.SetActive(false);
	}

	private void SocialMediaPanelWithTextAndLinks(){
		SocialMediaPanel.transform.Find("Face").gameObject.SetActive(true);
		SocialMediaPanel.transform.Find("Insta").gameObject.SetActive(true);
		SocialMediaPanel.transform.Find("Twit").gameObject.SetActive(true);
		SocialMediaPanel.transform.Find("ChinaMainLand").gameObject.SetActive(true);
	}

	private void SocialMediaPanelEnableTextMainland(){
		SocialMediaPanel.transform.Find("ChinaMainLand").gameObject.SetActive(true);
	}

	private void SocialMediaPanelEnableText(){
		SocialMediaPanel.transform.Find("ChinaGoogleApple").gameObject.SetActive(true);
	}

	public void ShowSocialMediaPanel(){
		SocialMediaPanel.SetActive(true);
		HidecmgeMap();
	}

	public void HideSocialMediaPanel(){
		SocialMediaPanel.SetActive(false);
	}

	public void ShowcmgeMap(){
		dorsalioMap.SetActive(true);
	}

	public void HidecmgeMap(){
		dorsalioMap.SetActive(false);
	}

	/// <summary>
	/// Clears the remembered story entry so the chosen level picks its story again, then saves the
	/// level and reloads.
	/// </summary>
	public void SaveTargetLevel(){
		ResetLastPlayed();
		userTargetLevel = selectUserTargetLevel;
		DelButton.SetActive(false);
		PlayerPrefs.SetInt("TargetLevel", userTargetLevel);
		PauseGame(true);
		soundManager.PlayButtonSound();
		reloadScene(0f);
	}

	/// <summary>
	/// The button sound plays only when the new value is inside 0..flagCount; out-of-range steps
	/// are then clamped. For example, flagCount 4 at 4 plus 1 becomes 5, is clamped back to 4 and
	/// plays no sound.
	/// </summary>
	public void ChangeTargetLevel(int CheckpointINC){
		selectUserTargetLevel += CheckpointINC;
		if (selectUserTargetLevel >= 0 && selectUserTargetLevel <= flagCount){
			soundManager.PlayButtonSound();
		}

		if (flagCount == 0){
			ButtonRight.color = GrayArrowColor;
			ButtonLeft.color = GrayArrowColor;
			selectUserTargetLevel = 0;
			CheckpointNumber.text = selectUserTargetLevel.ToString();
			return;
		}

		if (selectUserTargetLevel <= 0){
			selectUserTargetLevel = 0;
			ButtonRight.color = ActiveArrowColor;
			ButtonLeft.color = GrayArrowColor;
			CheckpointNumber.text = selectUserTargetLevel.ToString();
			return;
		}

		if (selectUserTargetLevel >= flagCount){
			ButtonRight.color = GrayArrowColor;
			ButtonLeft.color = ActiveArrowColor;
			selectUserTargetLevel = flagCount;
			CheckpointNumber.text = selectUserTargetLevel.ToString();
			return;
		}

		if (selectUserTargetLevel > 0 && selectUserTargetLevel < flagCount){
			ButtonLeft.color = ActiveArrowColor;
			ButtonRight.color = ActiveArrowColor;
			CheckpointNumber.text = selectUserTargetLevel.ToString();
			return;
		}
	}

	public void TakeScreenshot(){
		deletePlayerPrefsNO();
		ScreenCapture.CaptureScreenshot("sunPolisScreenshot.png");
	}

	/// <summary>
	/// With the defaults, difficulty 0 gives 0.2 and difficulty 30 gives 0.2 + 0.6 = 0.8, the cap.
	/// </summary>
	public float GetSkipBlockDifficulty(){
		float chance = Mathf.Clamp(chanceSkipBlock + difficulty / 50f, 0f, chanceSkipBlockMax);
		return chance;
	}

	/// <summary>
	/// Also reports the score to Stats for its two milestone checks and replays the point
	/// animation.
	/// </summary>
	public void AddPoints(int point){
		score += point;
		Stats.ghostCount = score;
		Stats.Report25Ghost();
		Stats.Report50Ghost();
		scoreText.text = score.ToString();
		animatorPoints.Play("PlusOnePoint", -1, 0f);
	}

	public void CloseDorsalioDemoPubs(){
		dorsalioDemoPubs.SetActive(false);
		dorsalioDemoPubs.transform.GetChild(0).gameObject.SetActive(false);
		dorsalioDemoPubs.transform.GetChild(1).gameObject.SetActive(false);
		dorsalioDemoPubs.transform.GetChild(2).gameObject.SetActive(false);
	}

	/// <summary>
	/// Random.Range(0, 3) picks one of the children 0 to 2.
	/// </summary>
	public void ShowDorsalioDemoPubs(){
		dorsalioDemoPubs.SetActive(true);
		int pubIndex = UnityEngine.Random.Range(0, 3);
		dorsalioDemoPubs.transform.GetChild(pubIndex).gameObject.SetActive(true);
	}

	public void ShowBounces(){
		TotalBounce = Stats.blockTouchCount;
		BouncescoreText.text = TotalBounce.ToString();
		animatorBounce.Play("BounceNumberAnim", -1, 0f);
	}

	public bool GameIsPaused(){
		return Time.timeScale == 0f;
	}

	public void SetModal(bool state){
		showingModalWindow = state;
	}

	/// <summary>
	/// Pausing stops flame and bird sounds and pauses the others. Resuming restores the back sound
	/// only when the sun is not controlled, because the control sound takes over then.
	/// </summary>
	public void PauseGame(bool state){
		if (state){
			Time.timeScale = 0f;
			soundManager.StopBirdCall();
			soundManager.Stopflame();
			soundManager.PauseSound(soundManager.SunPowerFlameAS);
			soundManager.PauseSound(soundManager.WaterAS);
			if (sun.FeatherOn){
				soundManager.PauseFeather(true);
			}
			if (sun.BackOn){
				soundManager.PauseBACK(true);
			}
			if (sun.controlled){
				soundManager.PauseControl(true);
			}
		} else {
			Time.timeScale = 1f;
			if (sun.BackOn && !sun.controlled){
				soundManager.PauseBACK(false);
			}
			if (sun.controlled){
				soundManager.PauseControl(false);
			}
			if (sun.FeatherOn){
				soundManager.PauseFeather(false);
			}
			soundManager.PauseAllSounds(false);
		}
	}

	private bool IsConnected(){
		if (gameClient.GetAdsEnabledLives() && adsManager.IsConnected()){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Polls every 5 real seconds, so the icon also updates while the game is paused.
	/// </summary>
	private IEnumerator StatusCheck(){
		while (true){
			yield return new WaitForSecondsRealtime(5f);
			if (ShouldShowIAPWorldIcon()){
				ShowIAPWorldIcon();
			} else {
				HideIAPWorldIcon();
			}
		}
	}

	/// <summary>
	/// First level that IsDemo blocks on a locked unlockable demo.
	/// </summary>
	public int demoLevelLimit = 7;
    /// <summary>
    /// Distance units per kilometer in IsCheckPoint.
    /// </summary>
    public float kilometerFactor = 10f;

    public float chanceSkipBlock = 0.2f;
    public float chanceSkipBlockMax = 0.8f;
	public string forceLanguage = String.Empty;

	/// <summary>
	/// Life cap below maxLivesLevel2LevelId, unless a maximum was bought.
	/// </summary>
	public sbyte maxLives = 3;
	/// <summary>
	/// This value and the two below are replaced in Awake from the client, and the restore period
	/// may then be replaced again by a purchase.
	/// </summary>
	private sbyte maxLivesLevel2 = 5;
	private int maxLivesLevel2LevelId = 8;
	private float lifeRestoreTimeStart = 180;

    public int hackSetFlagCount;

	public AdsManagerCustom adsManager;

	/// <summary>
	/// While true, SaveLives and SaveFlagTouchedCount do not flush, so callers must call
	/// PlayerPrefs.Save themselves.
	/// </summary>
	private bool pPrefsBufferOn = false;

	/// <summary>
	/// Set during level changes and back pauses; it hides the world icon and is reported by
	/// IsHardPaused.
	/// </summary>
	public bool hardPause;

	/// <summary>
	/// Set through SetModal; a modal window stops a click from starting the run and stops the
	/// options menu from opening.
	/// </summary>
	public bool showingModalWindow;
	public int fullLevelsShowFrequency = 10;

	public bool quietPurchase = true;

    /// <summary>
    /// True only during the resetScene run from Start, so the startup reset does not report scores.
    /// </summary>
    private bool firstPlay = true;
}
