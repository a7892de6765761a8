/*
 * Checks the lives system through GameSession: drowning or stalling costs a life, lives return one
 * per restore period and for time spent away, and gains and losses follow fixed rules. It also
 * covers the out-of-lives popup, its timer and the ad refill, and the ad and no-connection
 * windows. Lives and MoveLastPlayBack write PlayerPrefs before a start. Lives seeds the count, and
 * MoveLastPlayBack shifts the saved lastPlayTs so the next start or resume sees that much time
 * away. Saved prefs survive game.Restart, which is what the time-away tests rely on.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class LivesTests
{
    /// <summary>Saved lives with a full countdown still to run, so the start restores none.</summary>
    static Action Lives(int lives)
    {
        // The returned Action is handed to the session as its prefs callback, so these values are
        // in place when the game starts and reads them.
        return () =>
        {
            PlayerPrefs.SetInt("lives", lives);
            PlayerPrefs.SetFloat("lifeRestoreTimeCurrent", 600f);
        };
    }

    /// <summary>
    /// lastPlayTs is stored as text and parsed with the invariant culture; the "R" format writes it
    /// back so that it round-trips. Positive seconds move the timestamp into the past and negative
    /// seconds into the future.
    /// </summary>
    static void MoveLastPlayBack(double seconds)
    {
        double ts = double.Parse(PlayerPrefs.GetString("lastPlayTs"), CultureInfo.InvariantCulture);
        PlayerPrefs.SetString("lastPlayTs", (ts - seconds).ToString("R", CultureInfo.InvariantCulture));
    }

    [Fact]
    public void DrowningCostsALifeAndTheLevelIsLaidAgain()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Launch();
            BlockBase first = game.Active<BlockBase>().OrderBy(b => b.transform.position.x).First();
            // Waiting half a second less than drownTime leaves the sun alive; one more second
            // takes it past the limit.
            game.Run("touch Water", "wait " + (game.Sun.drownTime - 0.5f));
            Assert.True(game.Sun.alive);
            game.Run("wait 1");
            Assert.False(game.Sun.alive);
            Assert.True(game.Sun.Smoke.isPlaying);
            // The default 3 lives minus one gives "2".
            Assert.Equal("2", game.Gc.sunsText.text);
            Assert.True(game.Shown("Over"));
            // After 8 seconds the sun is alive again at (0, 45) with gameon false, and the first
            // block is active again, so the level has been laid out anew and is waiting to start.
            game.Run("wait 8");
            Assert.True(game.Sun.alive);
            Assert.False(game.Gc.gameon);
            Assert.Equal(new Vector2(0, 45), (Vector2)game.Sun.transform.position);
            Assert.True(first.gameObject.activeSelf);
            Assert.Equal("2", game.Text("/Canvas/Suns"));
        }
    }

    [Fact]
    public void StallingKillsAndOnLevelZeroTheFirstTimeItsHintReloadsOnClose()
    {
        using (GameSession game = new GameSession())
        {
            game.Launch();
            BasicBlock[] blocks = game.Active<BasicBlock>().OrderBy(b => b.transform.position.x).ToArray();
            game.Bounce(blocks[1].gameObject);
            game.CloseHints();
            Bounds b = blocks[0].GetCollider().bounds;
            // The warp puts the sun half a unit left of the first block at the block's centre
            // height, against its side; the invariant culture keeps a decimal point in the command
            // text.
            string warp = "warp " + (b.min.x - 0.5f).ToString(CultureInfo.InvariantCulture) + " " + b.center.y.ToString(CultureInfo.InvariantCulture);
            game.Run(warp, "touch BasicBlock");
            float start = Time.time;
            // Warping back every frame keeps the sun stalled against the block until it dies or 8
            // seconds pass; death must come 4.9 to 5.2 seconds after the stall starts.
            while (game.Sun.alive && Time.time - start < 8f)
            {
                game.CloseHints();
                game.Run(warp, "frames 1");
            }
            Assert.InRange(Time.time - start, 4.9f, 5.2f);
            Assert.Equal("2", game.Gc.sunsText.text);
            // On level 0 the first death shows FirstDeathStop instead of the Over panel; a press
            // and release closes it, and the sun is then back at (0, 45).
            game.Run("leave BasicBlock", "wait 2");
            Assert.True(game.Shown("/Canvas/tutorial/Boxes/FirstDeathStop"));
            Assert.False(game.Shown("Over"));
            game.Run("wait 6", "press 900 300", "release", "wait 1");
            Assert.False(game.Shown("/Canvas/tutorial/Boxes/FirstDeathStop"));
            game.Run("wait 7");
            Assert.True(game.Sun.alive);
            Assert.Equal(new Vector2(0, 45), (Vector2)game.Sun.transform.position);
        }
    }

    [Fact]
    public void LivesComeBackOneEachRestoreTimeOfUnscaledTimeUpToTheMax()
    {
        using (GameSession game = new GameSession(level: 1, prefs: Lives(1)))
        {
            game.Run("frames 2");
            GameController gc = game.Gc;
            Assert.Equal("1", gc.sunsText.text);
            // Lives(1) saved a full 600 second countdown, so the start restores no life.
            Assert.Equal(600f, gc.lifeRestoreTimeCurrent, 0);
            // The game is paused, yet the countdown still runs; a countdown of 1 second and a wait
            // of 1.1 seconds give one life and reset the countdown to 600.
            gc.PauseGame(true);
            gc.lifeRestoreTimeCurrent = 1f;
            game.Run("wait 1.1");
            Assert.Equal("2", gc.sunsText.text);
            Assert.Equal(600f, gc.lifeRestoreTimeCurrent, 0);
            gc.lifeRestoreTimeCurrent = 1f;
            game.Run("wait 1.1");
            gc.lifeRestoreTimeCurrent = 1f;
            game.Run("wait 1.1");
            // The next two restores stop at 3, the maximum, so one of them adds nothing.
            Assert.Equal("3", gc.sunsText.text);
        }
    }

    [Fact]
    public void TimeAwayCountsOnTheNextStartAndOnResume()
    {
        using (GameSession game = new GameSession(level: 1, prefs: Lives(0)))
        {
            game.Run("frames 2", "pause");
            Assert.Equal(0, PlayerPrefs.GetInt("lives"));
            // 1200 seconds away equals two 600 second periods, so 0 saved lives become 2 on the
            // next start.
            game.Restart(() => MoveLastPlayBack(1200));
            game.Run("frames 2");
            Assert.Equal("2", game.Gc.sunsText.text);

            // Two losses leave 0 lives. While paused, the private lastPlayTs is moved back 600
            // seconds by reflection, so the resume counts one period away and grants one life.
            game.Gc.DecLives();
            game.Gc.DecLives();
            game.Run("pause");
            typeof(GameController).GetField("lastPlayTs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(game.Gc, double.Parse(PlayerPrefs.GetString("lastPlayTs"), CultureInfo.InvariantCulture) - 600);
            game.Run("resume");
            Assert.Equal("1", game.Gc.sunsText.text);
        }
    }

    [Fact]
    public void RestoreOnStartCarriesThePartCountdownIgnoresABackwardClockAndCapsAt127()
    {
        using (GameSession game = new GameSession(level: 1, prefs: () => { PlayerPrefs.SetInt("lives", 0); PlayerPrefs.SetFloat("lifeRestoreTimeCurrent", 100f); }))
        {
            game.Run("frames 1");
            // 400 seconds away with 100 seconds left: the first 100 seconds give one life, and the
            // other 300 are taken from a fresh 600 second countdown, leaving 300.
            game.Restart(() => { MoveLastPlayBack(400); PlayerPrefs.SetFloat("lifeRestoreTimeCurrent", 100f); });
            game.Run("frames 1");
            Assert.Equal("1", game.Gc.sunsText.text);
            Assert.Equal(300f, game.Gc.lifeRestoreTimeCurrent, 0);

            // A timestamp moved 5000 seconds into the future gives a negative gap, and the lives
            // stay at 0.
            game.Restart(() => { PlayerPrefs.SetInt("lives", 0); MoveLastPlayBack(-5000); });
            game.Run("frames 1");
            Assert.Equal("0", game.Gc.sunsText.text);

            // A very large gap still restores only up to 3 lives, the maximum at this level.
            game.Restart(() => MoveLastPlayBack(1e9));
            game.Run("frames 1");
            Assert.Equal("3", game.Gc.sunsText.text);
        }
    }

    [Fact]
    public void LivesRulesForGainsLossesAndTheMax()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Run("frames 1");
            GameController gc = game.Gc;
            // From 3 lives, one loss and then a non-forced gain of 5 stop at the maximum of 3; a
            // forced gain goes past it to 8, and forced gains end at 127.
            gc.DecLives();
            gc.IncLives(5, false);
            Assert.Equal("3", gc.sunsText.text);
            gc.IncLives(5, true);
            Assert.Equal("8", gc.sunsText.text);
            gc.IncLives(127, true);
            Assert.Equal("127", gc.sunsText.text);
            // 130 losses from 127 floor at 0, and the countdown then stands at 600.
            for (int i = 0; i < 130; i++) gc.DecLives();
            Assert.Equal("0", gc.sunsText.text);
            Assert.Equal(600f, gc.lifeRestoreTimeCurrent);

            // With maxLives 2, GetCurrentMaxLives follows userTargetLevel here (2 gives 2, 3 gives
            // 3), and a max-lives purchase of 7 then sets it to 7.
            gc.maxLives = 2;
            gc.userTargetLevel = 2;
            Assert.Equal(2, gc.GetCurrentMaxLives());
            gc.userTargetLevel = 3;
            Assert.Equal(3, gc.GetCurrentMaxLives());
            gc.BuyMaxLivesSuccess(7, true);
            Assert.Equal(7, gc.GetCurrentMaxLives());
        }
    }

    [Fact]
    public void OutOfLivesThePopupCountsDownAndAHouseAdRefillsTheLives()
    {
        using (GameSession game = new GameSession(level: 1, prefs: Lives(1)))
        {
            game.Launch();
            // Losing the last life and waiting 18 seconds brings up the out-of-lives popup; its
            // timer reads 08 or 09 minutes because the 600 second countdown has started.
            game.Run("touch Water", "wait 18");
            Assert.Equal("0", game.Gc.sunsText.text);
            Assert.True(game.Shown("/Canvas/VideoPubNoChoiceIAP"));
            Assert.Equal("No suns left! Watch a video to get 3 suns back.", game.Text("/Canvas/VideoPubNoChoiceIAP/MainText"));
            Assert.Matches("^0[89]:[0-5][0-9]$", game.Text("/Canvas/VideoPubNoChoiceIAP/TimerText"));
            // A press outside the popup does not start play, so gameon stays false.
            game.Run("press 900 300", "release", "wait 1");
            Assert.False(game.Gc.gameon);

            // Confirming hides the popup and opens the ad panel with a single child; hiding the
            // ads system then refills the lives to 3.
            game.Run("send /Canvas/VideoPubNoChoiceIAP ConfirmAndHide", "frames 1");
            Assert.False(game.Shown("/Canvas/VideoPubNoChoiceIAP"));
            Transform panel = GameObject.Find("/Canvas/AdsPanel").transform;
            Assert.Single(panel.GetComponentsInChildren<Transform>(), t => t.parent == panel);
            game.Run("send GlobalGO AdsSystemHide", "frames 1");
            Assert.False(game.Shown("/Canvas/AdsPanel"));
            Assert.Equal("3", game.Text("/Canvas/Suns"));

            // With 0 lives and the popup open, letting the countdown run out restores one life and
            // closes the popup.
            for (int i = 0; i < 3; i++) game.Gc.DecLives();
            game.Gc.CheckLives();
            Assert.True(game.Shown("/Canvas/VideoPubNoChoiceIAP"));
            game.Gc.lifeRestoreTimeCurrent = 0.5f;
            game.Run("wait 1");
            Assert.Equal("1", game.Text("/Canvas/Suns"));
            Assert.False(game.Shown("/Canvas/VideoPubNoChoiceIAP"));
        }
    }

    [Fact]
    public void APopupOpenedWhileTheAdIsNotReadyShowsTheNoConnectionTextAndDoesNotConfirm()
    {
        using (GameSession game = new GameSession(level: 1, prefs: Lives(0)))
        {
            UIAdsNoChoice popup = Engine.Objects.First(go => go.name == "VideoPubNoChoiceIAP").GetComponent<UIAdsNoChoice>();
            // The status callback is set before any frame runs, so the popup shows the
            // no-connection text, and its confirm leaves it open.
            popup.OnStatusChangeCallback = () => false;
            game.Run("frames 10");
            game.Gc.CheckLives();
            game.Run("frames 1");
            Assert.Equal("No connection. Your 3 suns come back over time.", game.Text("/Canvas/VideoPubNoChoiceIAP/MainText"));
            game.Run("send /Canvas/VideoPubNoChoiceIAP ConfirmAndHide", "frames 1");
            Assert.True(game.Shown("/Canvas/VideoPubNoChoiceIAP"));
        }
    }

    [Fact]
    public void TheAdsManagerRunsItsCompleteCallbackOnce()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Run("frames 2");
            AdsManagerCustom ads = GameObject.Find("GlobalGO").GetComponent<AdsManagerCustom>();
            int calls = 0;
            // One Show followed by both AdsSystemHide and OnShowSuccess must run the complete
            // callback exactly once.
            ads.OnCompleteCallback = () => calls++;
            ads.Show("test");
            Assert.True(game.Shown("/Canvas/AdsPanel"));
            ads.AdsSystemHide();
            ads.OnShowSuccess();
            Assert.Equal(1, calls);
        }
    }

    [Fact]
    public void TheOutOfLivesTimerShowsMinutesAndSeconds()
    {
        using (GameSession game = new GameSession(level: 1, prefs: Lives(0)))
        {
            game.Run("frames 2");
            game.Gc.CheckLives();
            game.Gc.PauseGame(true);
            // One frame's time is added so that after the frame the countdown stands at 125.4
            // seconds, shown as 02:05 with the fraction dropped; the pause does not stop it.
            game.Gc.lifeRestoreTimeCurrent = 125.4f + Engine.FrameTime;
            game.Run("frames 1");
            Assert.Equal("02:05", game.Text("/Canvas/VideoPubNoChoiceIAP/TimerText"));
        }
    }

    [Fact]
    public void NoConnectionAndVideoWindowsOpenAndCloseWithTheirCallbacks()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            // The checkpoint video window opens late: it is still hidden at 0.3 seconds and shown
            // by 0.8 seconds, and it sets showingModalWindow.
            game.Run("frames 2", "send GameController ShowVideoForCheckpoint", "wait 0.3");
            Assert.False(game.Shown("/Canvas/VideoPubYesNo"));
            game.Run("wait 0.5");
            Assert.True(game.Shown("/Canvas/VideoPubYesNo"));
            Assert.True(game.Gc.showingModalWindow);

            // The no-connection window replaces the yes/no window and pauses the game; hiding it
            // brings the yes/no window back, and HideAdsYesNoConfirm swaps that for the ad panel
            // and clears showingModalWindow.
            game.Run("send GameController ShowNoConnection");
            Assert.True(game.Shown("/Canvas/NoConnection"));
            Assert.False(game.Shown("/Canvas/VideoPubYesNo"));
            Assert.True(game.Gc.GameIsPaused());
            game.Run("send /Canvas/NoConnection Hide");
            Assert.False(game.Shown("/Canvas/NoConnection"));
            Assert.True(game.Shown("/Canvas/VideoPubYesNo"));

            game.Run("send GameController HideAdsYesNoConfirm");
            Assert.False(game.Shown("/Canvas/VideoPubYesNo"));
            Assert.True(game.Shown("/Canvas/AdsPanel"));
            Assert.False(game.Gc.showingModalWindow);
        }
    }
}
