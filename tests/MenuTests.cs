/*
 * Covers the options panel and other menus through GameSession. This includes pausing, choosing a
 * checkpoint or deleting progress, sound toggles kept across a restart, the rate window, social
 * links, map, share and screenshot. It also covers leaderboard reports, quitting, language and
 * channel client rules, a device gift, purchases and the quit event. Most tests send
 * GameController commands and read the session's Output log, where URLs, scores, sounds and events
 * appear as prefixed lines. Tests that change the UI culture or the device model restore them in
 * finally blocks.
 */
using System.Globalization;
using System.Linq;
using LYSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Finds the image of the checkpoint selector's "Left" or "Right" button under the Replay row.
    /// </summary>
    static Image Arrow(string side) { return GameObject.Find("/Canvas/DeleteProgression/Replay/Button" + side).GetComponent<Image>(); }

    [Fact]
    public void OptionsPauseAndSaveTheChosenCheckpointOrDeleteTheProgress()
    {
        using (GameSession game = new GameSession(level: 2))
        {
            game.Launch();
            GameController gc = game.Gc;
            game.Run("send GameController ShowdeletepPrefs");
            Assert.True(game.Shown("/Canvas/DeleteProgression"));
            Assert.True(gc.GameIsPaused());
            // While the panel is open, each audio source is either stopped or paused.
            Assert.All(gc.soundManager.GetComponentsInChildren<AudioSource>(), s => Assert.True(!s.isPlaying || s.isPaused));
            // From level 2, one step down and a save set the target to 1; after 3 seconds the
            // machine holds story entry 1 and the panel is closed.
            game.Run("send GameController ChangeTargetLevel -1", "send GameController SaveTargetLevel", "wait 3");
            Assert.Equal(1, gc.userTargetLevel);
            Assert.Equal(1, PlayerPrefs.GetInt("TargetLevel"));
            Assert.Same(GameStory.gameStory[1], GameObject.Find("BlockMachine").GetComponent<BlockMachine>().currentLvlInfo);
            Assert.False(game.Shown("/Canvas/DeleteProgression"));

            // Answering no closes the panel and unpauses the game.
            game.Run("send GameController ShowdeletepPrefs", "send GameController deletePlayerPrefsNO");
            Assert.False(game.Shown("/Canvas/DeleteProgression"));
            Assert.False(gc.GameIsPaused());

            // Deleting removes FlagCount, zeroes flagCount and returns play to level 0 with the
            // intro tutorial box.
            game.Run("send GameController ShowdeletepPrefs", "send GameController deletePlayerPrefs", "wait 3");
            Assert.False(PlayerPrefs.HasKey("FlagCount"));
            Assert.Equal(0, gc.flagCount);
            Assert.Equal(0, gc.GetCurrentLevel());
            Assert.True(game.Shown("/Canvas/tutorial/Boxes/Intro"));
        }
    }

    [Fact]
    public void TheCheckpointSelectorClampsAndGreysItsArrowsAtTheEnds()
    {
        using (GameSession game = new GameSession(level: 2))
        {
            game.Run("frames 2");
            GameController gc = game.Gc;
            // The selector opens at its top value, so Right starts grey while Left is active.
            gc.ShowdeletepPrefs();
            Assert.Equal(gc.GrayArrowColor, Arrow("Right").color);
            Assert.Equal(gc.ActiveArrowColor, Arrow("Left").color);
            gc.ChangeTargetLevel(-1);
            Assert.Equal(gc.ActiveArrowColor, Arrow("Right").color);
            Assert.Equal(gc.ActiveArrowColor, Arrow("Left").color);
            // Stepping -5 from 1 clamps at 0 and greys Left; stepping +9 clamps at 2.
            gc.ChangeTargetLevel(-5);
            Assert.Equal("0", gc.CheckpointNumber.text);
            Assert.Equal(gc.GrayArrowColor, Arrow("Left").color);
            gc.ChangeTargetLevel(9);
            Assert.Equal("2", gc.CheckpointNumber.text);
            // With flagCount 0 the range collapses to 0, so the step stays at 0 and both arrows
            // grey; the upper bound follows flagCount.
            gc.flagCount = 0;
            gc.ChangeTargetLevel(1);
            Assert.Equal("0", gc.CheckpointNumber.text);
            Assert.Equal(gc.GrayArrowColor, Arrow("Right").color);
            Assert.Equal(gc.GrayArrowColor, Arrow("Left").color);
        }
    }

    [Fact]
    public void MusicAndSoundsTogglesAreSavedAndRestored()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            // Both toggles are sent while the options panel is open, and the music button switches
            // to the OffSound sprite.
            game.Run("frames 2", "send GameController ShowdeletepPrefs", "send GameController ToggleMusic", "send GameController ToggleSounds");
            GameController gc = game.Gc;
            Assert.True(gc.soundManager.MusicOff);
            Assert.True(gc.soundManager.SoundOff);
            Assert.Same(gc.OffSound, GameObject.Find("/Canvas/DeleteProgression/Music/ButtonMusic").GetComponent<Image>().sprite);
            game.Run("pause");
            // With both toggles off, the pause saves SoundOff as 2; after the restart both stay
            // off and the sounds button shows OffSound.
            Assert.Equal(2, PlayerPrefs.GetInt("SoundOff"));
            game.Restart();
            game.Run("frames 1");
            Assert.True(game.Gc.soundManager.MusicOff);
            Assert.True(game.Gc.soundManager.SoundOff);
            Assert.Same(game.Gc.OffSound, GameObject.Find("/Canvas").transform.Find("DeleteProgression/Sounds/ButtonSounds").GetComponent<Image>().sprite);
            // Only the log after the quit line is checked, so the restarted game must not play
            // startsong.
            Assert.DoesNotContain("sound: startsong", game.Output.Split("log: on app quit")[1]);
        }
    }

    [Fact]
    public void EveryTenthFlagOpensTheRateWindowUntilRated()
    {
        // flagTouchedCount starts at 9, so this touch is the tenth; the rate window appears
        // between 7.9 and 8.1 seconds after it.
        using (GameSession game = new GameSession(level: 1, prefs: () => PlayerPrefs.SetInt("flagTouchedCount", 9)))
        {
            game.Launch();
            Flag flag = game.Active<Flag>().Single();
            game.Bounce(flag.GetParent().GetRootGO());
            game.Run("wait 7.9");
            Assert.False(game.Shown("/CanvasRate"));
            game.Run("wait 0.2");
            Assert.True(game.Shown("/CanvasRate"));
            // RateGame logs a url line and saves rateDone as 1, so after the restart the twentieth
            // touch does not open the window.
            game.Run("send GameController RateGame");
            Assert.Contains("url: market://details?id=com.example.studio.sunpolis", game.Output);
            Assert.Equal(1, PlayerPrefs.GetInt("rateDone"));
            game.Run("send /CanvasRate Hide", "wait 8");
            PlayerPrefs.SetInt("flagTouchedCount", 19);
            game.Restart();
            game.Launch();
            game.Bounce(game.Active<Flag>().Single().GetParent().GetRootGO());
            game.Run("wait 9");
            Assert.False(game.Shown("/CanvasRate"));
        }
    }

    [Fact]
    public void SocialLinksMapShareAndScreenshot()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            // On this client the social panel shows two links and hides the ChinaMainLand one.
            game.Run("frames 2", "send GameController ShowdeletepPrefs", "send GameController ShowSocialMediaPanel");
            Assert.True(game.Shown("/Canvas/SocialMediaPanel/Face"));
            Assert.True(game.Shown("/Canvas/SocialMediaPanel/Twit"));
            Assert.False(game.Shown("/Canvas/SocialMediaPanel/ChinaMainLand"));
            // OpenSiteSocialLink chooses the site and OpenSocialLink opens it, which appears in
            // the log as a url line.
            game.Run("send GameController OpenSiteSocialLink instagram", "send GameController OpenSocialLink");
            Assert.Contains("url: https://studio.example/instagram", game.Output);
            game.Run("send GameController ShowcmgeMap");
            Assert.True(game.Shown("/Canvas/Map"));
            game.Run("send GameController HidecmgeMap", "send GameController HideSocialMediaPanel");
            Assert.False(game.Shown("/Canvas/Map"));
            game.Gc.ShareUI.SetActive(true);
            game.Run("send GameController HideShare");
            Assert.False(game.Shown("/Canvas/Share"));
            // TakeScreenshot closes the options panel; the file path follows the 12 character
            // "screenshot: " prefix and must exist on disk.
            game.Run("send GameController TakeScreenshot");
            Assert.False(game.Shown("/Canvas/DeleteProgression"));
            string file = game.Output.Split('\n').Single(l => l.StartsWith("screenshot: ")).Substring(12);
            Assert.True(System.IO.File.Exists(file));
        }
    }

    [Fact]
    public void ScoresAreReportedAtEveryResetAfterStartAndTheServiceViewsOpen()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            // The first start reports no score; each reloadScene(0) reports both leaderboards, so
            // after two reloads the flag score line appears twice.
            game.Run("frames 2");
            Assert.DoesNotContain("score:", game.Output);
            game.Gc.reloadScene(0);
            game.Run("wait 3");
            Assert.Contains("signin: authenticated", game.Output);
            Assert.Contains("score: STUDIO_LEADERBOARD_ID_TOP_BOUNCERS 0", game.Output);
            Assert.Contains("score: STUDIO_LEADERBOARD_ID_TOP_FLAGS 1", game.Output);
            game.Gc.reloadScene(0);
            game.Run("wait 3");
            Assert.Contains("log: GPG supported.", game.Output);
            Assert.Equal(2, game.Output.Split("score: STUDIO_LEADERBOARD_ID_TOP_FLAGS 1").Length - 1);
            // Each of the three commands must leave its own line in the log.
            game.Run("send GameController ShowHighScores", "send GameController ShowAchievements", "send GameController SubmitScore");
            Assert.Contains("leaderboard: shown", game.Output);
            Assert.Contains("achievements: shown", game.Output);
            Assert.Contains("log: High score reported.", game.Output);
        }
    }

    [Fact]
    public void EscapeAsksToQuitAndConfirmingQuits()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            // Escape opens the quit prompt and pauses the game; HideQuit undoes both; ConfirmQuit
            // sets quitRequested, and QuitGame sets it in the restarted session too.
            game.Run("frames 2", "key Escape", "frames 1");
            Assert.True(game.Shown("/Canvas/Quit"));
            Assert.Equal("Leave the game?", game.Text("/Canvas/Quit/QuitBackText"));
            Assert.True(game.Gc.GameIsPaused());
            game.Run("send GameController HideQuit");
            Assert.False(game.Shown("/Canvas/Quit"));
            Assert.False(game.Gc.GameIsPaused());
            game.Run("key Escape", "send GameController ConfirmQuit");
            Assert.True(Engine.quitRequested);
            game.Restart();
            game.Run("frames 2", "send GameController QuitGame");
            Assert.True(Engine.quitRequested);
        }
    }

    [Theory]
    [InlineData("zh-CN", "按住右边向右走。")]
    [InlineData("zh-TW", "按住右邊向右走。")]
    [InlineData("fr-FR", "Hold the right side to go right.")]
    public void TheDeviceCultureChoosesTheLanguageWithEveryTextPresent(string culture, string controls)
    {
        // The UI culture is swapped for this session and restored in finally; the fr-FR row
        // expects the English text.
        CultureInfo before = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try
        {
            using (GameSession game = new GameSession())
            {
                game.Run("frames 2");
                Transform boxes = GameObject.Find("/Canvas/tutorial/Boxes").transform;
                Assert.Equal(controls, boxes.Find("Controls/Text1").GetComponent<Text>().text);
                // Both texts of each tutorial box and each listed key must be non-empty in the
                // chosen language; the box or key name is the failure message.
                foreach (string box in new[] { "Bounce", "Controls", "Checkpoints", "FirstGhost", "FirstLight", "FirstDeath", "Pause", "FirstDeathStop", "Missed", "SeeFlag", "LightUp", "BirdControl", "PowerFlame" })
                    for (int i = 1; i <= 2; i++) Assert.False(string.IsNullOrEmpty(boxes.Find(box + "/Text" + i).GetComponent<Text>().text), box);
                foreach (string key in new[] { "quit", "ads_life_restore", "ads_life_restore_no_net", "iap_promo1_desc2", "tuto_back_forward_2", "tuto_back_forward_new_2", "tuto_shrink_grow_1" })
                    Assert.False(string.IsNullOrEmpty(game.Gc.GetText(key)), key);
            }
        }
        finally
        {
            CultureInfo.CurrentUICulture = before;
        }
    }

    [Fact]
    public void ChannelClientsFilterTheLanguageAndMapBundlesThroughGameClient()
    {
        // Each of the four channel clients keeps ZH-CHT, zh-chs and EN unchanged, turns any other
        // code such as "fr" into zh-CHS, and maps bundle iap.item1 to iap.item4; GenericClient
        // leaves both untouched.
        foreach (GameClient client in new GameClient[] { new DORSALIOClient(), new DORSALIOClientOthers(), new DORSALIOMainLandHuaweiClient(), new DORSALIOMainLandLYClient() })
        {
            Assert.Equal("ZH-CHT", client.FilterLanguage("ZH-CHT"));
            Assert.Equal("zh-chs", client.FilterLanguage("zh-chs"));
            Assert.Equal("EN", client.FilterLanguage("EN"));
            Assert.Equal("zh-CHS", client.FilterLanguage("fr"));
            Assert.Equal("iap.item4", ((ClientBase)client).GetBundleMapping("iap.item1"));
        }
        GameClient generic = new GenericClient();
        Assert.Equal("fr", generic.FilterLanguage("fr"));
        Assert.Equal("iap.item1", ((ClientBase)generic).GetBundleMapping("iap.item1"));
    }

    [Fact]
    public void OnASonyDeviceTheFreeSunsAreGivenOnce()
    {
        // The device model is set for this session and put back to "Desktop PC" in finally.
        SystemInfo.deviceModel = "Sony Xperia 5";
        try
        {
            using (GameSession game = new GameSession(level: 1))
            {
                // After the intro the gift window appears; AddFreeSuns adds 10 to the default 3,
                // giving 13, and a second call adds nothing. After a restart the window stays
                // hidden, and with the other device model it never appears.
                game.EndIntro(4);
                Assert.True(game.Shown("/Canvas/Sony10Suns"));
                game.Run("send GameController AddFreeSuns", "wait 1");
                Assert.Equal("13", game.Text("/Canvas/Suns"));
                Assert.Equal("A gift for you: 10 free suns!", game.Text("/Canvas/IAPPromo1Msg1/MainText"));
                Assert.False(game.Shown("/Canvas/Sony10Suns"));
                game.Run("send GameController AddFreeSuns");
                Assert.Equal("13", game.Text("/Canvas/Suns"));
                game.Restart();
                game.EndIntro(4);
                Assert.False(game.Shown("/Canvas/Sony10Suns"));
            }
        }
        finally
        {
            SystemInfo.deviceModel = "Desktop PC";
        }
        using (GameSession game = new GameSession(level: 1))
        {
            game.EndIntro(4);
            Assert.False(game.Shown("/Canvas/Sony10Suns"));
        }
    }

    [Fact]
    public void PaidPurchasesGiveWhatTheyBuyAndTheLYStoreAnswersUnpaid()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Run("frames 2");
            GameController gc = game.Gc;
            Transform shop = GameObject.Find("/Canvas").transform.Find("WorldIAP");
            // Buying 5 suns on top of 3 gives 8, shows the premium panel and plays its sound.
            gc.BuySunsSuccess(5);
            Assert.Equal("8", gc.sunsText.text);
            Assert.True(game.Shown("/Canvas/SunpolisPremium"));
            Assert.Contains("sound: levelchange4", game.Output);
            // A max-lives purchase of 9 sets both the maximum and the current count to 9 and
            // disables its shop button; each purchase is also saved under its iap key.
            gc.BuyMaxLivesSuccess(9, false);
            Assert.Equal(9, gc.GetCurrentMaxLives());
            Assert.Equal("9", gc.sunsText.text);
            Assert.False(shop.Find("IAP3").GetComponent<Button>().interactable);
            // The restore-time purchase caps the countdown at 300 seconds and disables its button.
            gc.BuyRestoreTimeSuccess(300f, false);
            Assert.True(gc.lifeRestoreTimeCurrent <= 300f);
            Assert.False(shop.Find("IAP4").GetComponent<Button>().interactable);
            gc.BuyUnlimitedLivesSuccess(false);
            Assert.False(game.Shown("/Canvas/Suns"));
            Assert.False(shop.Find("IAP5").GetComponent<Button>().interactable);
            Assert.Equal(9, PlayerPrefs.GetInt("iapUserMaxLives"));
            Assert.Equal(300f, PlayerPrefs.GetFloat("iapRestoreTime"));
            Assert.Equal(1, PlayerPrefs.GetInt("iapUnlimitedLives"));
            // FlushIAP removes the saved purchase keys, after which GetIapUnlimitedLives returns
            // -1.
            gc.FlushIAP();
            Assert.False(PlayerPrefs.HasKey("iapUserMaxLives"));
            Assert.False(PlayerPrefs.HasKey("iapUnlimitedLives"));
            Assert.Equal(-1, gc.GetIapUnlimitedLives());

            // With the LY client, the first BuyFullVersion fails with CODE_PAY_FAIL and leaves
            // isDemoUnlocked at 0; after AnswerPaidForTest, the second call runs OnBuyFullVersion
            // and saves 1.
            gc.gameClient = new DORSALIOMainLandLYClient();
            gc.BuyFullVersion();
            Assert.Contains("log: LY pay result: CODE_PAY_FAIL", game.Output);
            Assert.Equal(0, PlayerPrefs.GetInt("isDemoUnlocked"));
            bool unlocked = false;
            gc.OnBuyFullVersion = () => unlocked = true;
            LYSdk.AnswerPaidForTest();
            gc.BuyFullVersion();
            Assert.True(unlocked);
            Assert.Equal(1, PlayerPrefs.GetInt("isDemoUnlocked"));
        }
    }

    [Fact]
    public void PausingAndQuittingSendTheQuitEvent()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            // Pausing sends QuitGame with the level, bounce count and sun count; the restart sends
            // a second QuitGame event.
            game.Run("frames 2", "pause");
            Assert.Contains("event: QuitGame {Level on quit=1, Number of bounce on quit=0, Number of suns on quit=3}", game.Output);
            game.Run("resume");
            game.Restart();
            Assert.Equal(2, game.Output.Split('\n').Count(l => l.StartsWith("event: QuitGame")));
        }
    }
}
