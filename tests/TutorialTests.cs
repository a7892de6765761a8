/*
 * Checks when tutorial boxes appear. Box returns the name of the tutorial's current window while
 * it is active, or null otherwise. Tests start at level zero (the default constructor) or level 1,
 * drive play with scripted commands, and check the PlayerPrefs flags written as hints are shown.
 * Num formats floats with the invariant culture, so concatenated commands always use a dot as the
 * decimal separator.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static string Box(GameSession game) { return game.Gc.GetCurrentWindow().activeSelf ? game.Gc.GetCurrentWindow().name : null; }

    static string Num(float f) { return f.ToString(CultureInfo.InvariantCulture); }

    [Fact]
    public void LevelZeroShowsTheControlsAtLaunchThenTheBounceHint()
    {
        using (GameSession game = new GameSession())
        {
            game.EndIntro(6);
            game.Tap();
            Assert.Equal("Controls", Box(game));
            Assert.True(game.Gc.GameIsPaused());
            // After six seconds a tap moves on to BackForward and stores tuto_backForwardDone as
            // 1. Bouncing on the leftmost basic block then shows the Bounce box.
            game.Run("wait 6", "press 900 300", "release", "wait 0.5");
            Assert.Equal("BackForward", Box(game));
            Assert.Equal(1, PlayerPrefs.GetInt("tuto_backForwardDone"));
            game.CloseHints();
            game.Bounce(game.Active<BasicBlock>().OrderBy(b => b.transform.position.x).First().gameObject);
            Assert.True(game.Shown("/Canvas/tutorial/Boxes/Bounce"));
        }
    }

    [Fact]
    public void TheFlagShowsSeeFlagThenMissedThenThePauseHint()
    {
        using (GameSession game = new GameSession())
        {
            game.Launch();
            // The flag's parent collider bounds are used. Warping 30 left of their center shows
            // SeeFlag, and warping 2 past their right edge shows Missed; a tap later leads to
            // Pause.
            Bounds block = game.Active<Flag>().Single().GetParent().GetCollider().bounds;
            game.Run("warp " + Num(block.center.x - 30) + " 40", "wait 2");
            Assert.Equal("SeeFlag", Box(game));
            game.CloseHints();
            game.Run("warp " + Num(block.max.x + 2) + " 40", "frames 2");
            Assert.Equal("Missed", Box(game));
            game.Run("wait 6", "press 900 300", "release", "wait 2.5");
            Assert.Equal("Pause", Box(game));
        }
    }

    [Fact]
    public void TheFirstGhostThenTheNextShowTheirHints()
    {
        using (GameSession game = new GameSession())
        {
            game.Launch();
            BlackGhost[] ghosts = game.Active<BlackGhost>().OrderBy(g => g.transform.position.x).ToArray();
            foreach (string hint in new[] { "FirstGhost", "LightUp" })
            {
                // FirstGhost is checked on the leftmost ghost and LightUp on the next one to the
                // right.
                Vector3 p = ghosts[hint == "FirstGhost" ? 0 : 1].transform.position;
                game.Run("warp " + Num(p.x) + " " + Num(p.y), "touch BlackGhost", "frames 1", "leave BlackGhost", "wait 0.6");
                Assert.Equal(hint, Box(game));
                game.CloseHints();
            }
        }
    }

    [Fact]
    public void PlayersWithTwoFlagsSeeShrinkGrowOnceOthersBackForward()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.EndIntro(6);
            game.Tap();
            Assert.Equal("BackForward", Box(game));
            // The -1 default distinguishes a missing key from a stored 0.
            Assert.Equal(0, PlayerPrefs.GetInt("tuto_shrinkGrowDone", -1));
            // With FlagCount 2 and TargetLevel 2, ShrinkGrow shows instead. The next restart shows
            // no box and runs unpaused, and only the ShowShrinkGrowDelay message brings the box
            // back.
            game.Restart(() => { PlayerPrefs.SetInt("FlagCount", 2); PlayerPrefs.SetInt("TargetLevel", 2); });
            game.EndIntro(6);
            game.Tap();
            Assert.Equal("ShrinkGrow", Box(game));
            game.Restart();
            game.EndIntro(6);
            game.Tap();
            Assert.True(game.Gc.gameon);
            Assert.False(game.Gc.GameIsPaused());
            game.Run("send /Canvas/tutorial ShowShrinkGrowDelay", "wait 0.5");
            Assert.Equal("ShrinkGrow", Box(game));
        }
    }

    [Fact]
    public void TheFourthFuelUnitShowsTheBirdControlHintWhichOnlyItsButtonCloses()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Launch();
            game.Sun.currentControlTime = 4;
            foreach (BlockBase block in game.FirstBlocks(6)) game.Bounce(block.gameObject);
            // With 4 units preset, six bounces and 3.1 seconds bring up BirdControl. A tap must
            // not close it; only StartBirdControl does.
            game.Run("wait 3.1");
            Assert.Equal("BirdControl", Box(game));
            Assert.True(PlayerPrefs.HasKey("tuto_birdControlDone"));
            game.Run("wait 6", "press 900 300", "release", "frames 2");
            Assert.Equal("BirdControl", Box(game));
            game.Run("send /CircleSun StartBirdControl");
            Assert.Null(Box(game));
            Assert.True(game.Sun.controlled);
        }
    }

    [Fact]
    public void ABoxStaysWhileItsTimerRuns()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("frames 10", "send /Canvas/tutorial/Boxes/Intro OnAnimDone", "frames 1");
            Tutorial tutorial = game.Gc.tutorial;
            // ShowBounce(true) keeps the box through HideBox until its timer runs out after 5.1
            // seconds.
            tutorial.ShowBounce(true);
            tutorial.HideBox();
            Assert.Equal("Bounce", Box(game));
            game.Run("wait 5.1");
            tutorial.HideBox();
            Assert.Null(Box(game));
        }
    }

    [Fact]
    public void TheSlideshowWalksEveryBoxOnePerTapWithoutMarkingThemSeen()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.EndIntro(4);
            // Each tap advances exactly one box in this fixed order. After the last, no box
            // remains, the done flags stay false and the game is not running.
            game.Run("send tutorial StartSlideshow");
            string[] order = { "Controls", "BackForward", "Bounce", "FirstDeath", "FirstDeathStop", "Checkpoints", "FirstGhost", "LightUp", "SeeFlag", "FirstLight", "Missed", "Pause", "BirdControl", "PowerFlame", "ShrinkGrow" };
            foreach (string box in order)
            {
                Assert.Equal(box, Box(game));
                game.Run("press 900 300", "release", "frames 1");
            }
            Assert.Null(Box(game));
            Assert.False(game.Gc.tutorial.birdControlDone);
            Assert.False(game.Gc.tutorial.powerFlameDone);
            Assert.False(game.Gc.tutorial.shrinkGrowDone);
            Assert.False(game.Gc.gameon);
        }
    }
}
