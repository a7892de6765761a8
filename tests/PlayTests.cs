/*
 * Exercises gameplay through GameSession. Each test builds a session for a level, usually launches
 * the sun, and then drives it in one of two ways: scripted string commands passed to Run, or
 * direct calls such as Bounce. It then asserts on the sun's rigidbody, scale and flags, on block
 * touch counters, on animator states read through Engine.StateOf, on on-screen text and
 * visibility, and on lines written to game.Output. Static counters such as Stats.blockTouchCount
 * are read before acting so that checks compare deltas. Sound and achievement checks count exact
 * Output lines, so one extra logged line fails a Single assertion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Returns the active block of type T with the smallest world x, so a test always picks the
    /// leftmost instance. First throws if the level has none active.
    /// </summary>
    static T First<T>(GameSession game) where T : BlockBase
    {
        return game.Active<T>().OrderBy(b => b.transform.position.x).First();
    }

    [Fact]
    public void ATapLaunchesAndTheHeldSideSteers()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.EndIntro(1);
            // Until Launch the sun's rigidbody is kinematic; afterwards gameon is set and physics
            // moves it.
            Assert.True(game.Sun.rb.isKinematic);
            game.Launch();
            Assert.True(game.Gc.gameon);
            Assert.False(game.Sun.rb.isKinematic);
            // Holding a press on the left part of the screen for half a second must grow the sun
            // above MinSize and switch its particle flag on.
            game.Run("warp 0 30", "press 100 360", "wait 0.5");
            float grown = game.Sun.transform.localScale.x;
            Assert.True(grown > game.Sun.MinSize);
            Assert.True(game.Sun.sunPsOn);
            // Holding Mouse1 as well must switch to the big flame and shrink the sun below the
            // size just measured.
            game.Run("keydown Mouse1", "wait 0.1");
            Assert.True(game.Sun.bigFlamePsOn);
            Assert.True(game.Sun.transform.localScale.x < grown);
            game.Run("keyup Mouse1", "release", "warp 0 30", "wait 1");
            // A held left-side press leaves the sun moving left (negative x). A one-frame press at
            // x 1200, on the right side, then turns the velocity positive.
            Assert.True(game.Sun.rb.velocity.x < 0);
            game.Run("warp 0 30", "press 1200 360", "frames 1", "release", "wait 1");
            Assert.True(game.Sun.rb.velocity.x > 0);
            game.Run("warp 30 30", "wait 2");
            // The camera must end near the sun's warped x of 30, within 29 to 33.
            Assert.InRange(GameObject.Find("MainCamera").transform.position.x, 29f, 33f);
        }
    }

    [Fact]
    public void AboveMaxAltitudeTheSunIsPulledDown()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Launch();
            game.Run("warp 0 20");
            // The same upward velocity of 10 is set at height 20 and again at height 50. After six
            // frames at the higher point, the sun must have at least 0.5 less vertical speed than
            // at the lower one.
            game.Sun.rb.velocity = new Vector2(0, 10);
            game.Run("frames 6");
            float below = game.Sun.rb.velocity.y;
            game.Run("warp 0 50");
            game.Sun.rb.velocity = new Vector2(0, 10);
            game.Run("frames 6");
            Assert.True(game.Sun.rb.velocity.y < below - 0.5f);
        }
    }

    [Fact]
    public void ABounceCountsOnTheFirstTouchPlaysTheFlameAndLeavingJumps()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Launch();
            BigBlock block = First<BigBlock>(game);
            // Stats.blockTouchCount is static, so its value is captured first and checked as a
            // delta.
            int stats = Stats.blockTouchCount;
            game.Bounce(block.gameObject);
            Assert.Equal(1, block.numberOfTouched);
            // The first bounce must raise both the block's own counter and the global count by
            // one, update the Bounces text and push the sun upward.
            Assert.Equal((stats + 1).ToString(), game.Text("/Canvas/Bounces"));
            Assert.Equal(stats + 1, Stats.blockTouchCount);
            Assert.True(game.Sun.Flame.isPlaying);
            Assert.True(game.Sun.rb.velocity.y > 0);
            // A second bounce on the same block raises numberOfTouched to 2 but leaves the global
            // count unchanged, so only a block's first touch counts globally.
            game.Bounce(block.gameObject);
            Assert.Equal(2, block.numberOfTouched);
            Assert.Equal(stats + 1, Stats.blockTouchCount);
            Assert.Matches("sound: bounce", game.Output);
        }
    }

    [Fact]
    public void BankRoarsRestartsTheSunsSizeOnceWhileItsClipRuns()
    {
        using (GameSession game = new GameSession(level: 3))
        {
            game.Launch();
            Bank bank = First<Bank>(game);
            // The scale is set to 1.8 first so that the reset to MinSize is visible.
            game.Sun.transform.localScale = new Vector3(1.8f, 1.8f, 1);
            game.Bounce(bank.gameObject);
            Assert.Equal(game.Sun.MinSize, game.Sun.transform.localScale.x);
            Assert.Equal("Bank", Engine.StateOf(bank.transform.Find("Drawings").GetComponent<Animator>()));
            // Exactly one roar line must exist, and the immediate second bounce must not add
            // another.
            Assert.Single(game.Output.Split('\n'), l => l == "sound: roar");
            game.Bounce(bank.gameObject);
            Assert.Single(game.Output.Split('\n'), l => l == "sound: roar");
        }
    }

    [Fact]
    public void DoorOpensOnceAndOnlyAtItsSwitch()
    {
        using (GameSession game = new GameSession(level: 4))
        {
            game.Launch();
            DoorBlock door = First<DoorBlock>(game);
            Animator animator = door.GetComponent<Animator>();
            // A plain bounce on the door must leave its animator with no state reported.
            game.Bounce(door.gameObject);
            Assert.Null(Engine.StateOf(animator));
            float x = door.transform.position.x;
            // Touching DoorSwitch at the door's x opens the door. After Closed is forced, a second
            // switch touch must not reopen it, and the church sound is logged only once.
            game.Run("warp " + x + " 12", "touch DoorSwitch", "frames 1", "leave DoorSwitch");
            Assert.Equal("OpenDoor", Engine.StateOf(animator));
            animator.Play("Closed");
            game.Run("touch DoorSwitch", "frames 1", "leave DoorSwitch");
            Assert.Equal("Closed", Engine.StateOf(animator));
            Assert.Single(game.Output.Split('\n'), l => l == "sound: church");
            Assert.Equal(5, door.numberOfTouched);
        }
    }

    [Fact]
    public void GridSwitchStopsAndRestartsTheSquares()
    {
        using (GameSession game = new GameSession(level: 6))
        {
            game.Launch();
            Grid grid = First<Grid>(game);
            Animator square = grid.transform.Find("Main/Square1").GetComponent<Animator>();
            // The first switch touch sets Square1's RotSpeed to 0 and the second restores a
            // nonzero speed. A bounce on the grid itself must not stop it.
            game.Run("warp " + grid.transform.position.x + " 12", "touch Switch", "frames 1", "leave Switch");
            Assert.Equal(0f, square.GetFloat("RotSpeed"));
            game.Run("touch Switch", "frames 1", "leave Switch");
            Assert.NotEqual(0f, square.GetFloat("RotSpeed"));
            game.Bounce(grid.gameObject);
            Assert.NotEqual(0f, square.GetFloat("RotSpeed"));
        }
    }

    [Fact]
    public void BlackBlockTurnsEarlyByChanceOrOnTheFifthTouch()
    {
        using (GameSession game = new GameSession(level: 2))
        {
            game.Run("frames 2");
            System.Collections.Generic.List<int> turnedAt = new System.Collections.Generic.List<int>();
            foreach (int seed in new[] { 1, 2, 3, 4, 5, 6, 7, 8 })
            {
                // Reseeding UnityEngine.Random per seed makes the chance of an early turn repeat
                // identically on every run.
                UnityEngine.Random.InitState(seed);
                BlackBlock block = First<BlackBlock>(game);
                Animator animator = block.GetComponent<Animator>();
                // Initialize with a last argument of 0 puts the block back in BaseBlackBlock, so
                // the same block is reused for every seed.
                block.Initialize(300, 300, 0);
                Assert.Equal("BaseBlackBlock", Engine.StateOf(animator));
                int touches = 0;
                // touchMe(null) is called until the state leaves BaseBlackBlock. The new state
                // must be UpTriangle.
                while (Engine.StateOf(animator) == "BaseBlackBlock")
                {
                    block.touchMe(null);
                    touches++;
                }
                Assert.Equal("UpTriangle", Engine.StateOf(animator));
                // A turn after fewer than 5 touches leaves numberOfTouched at 10; a turn on the
                // fifth touch leaves it at 5.
                Assert.Equal(touches < 5 ? 10 : 5, block.numberOfTouched);
                turnedAt.Add(touches);
            }
            // The eight seeds must produce at least one fifth-touch turn and at least one early
            // turn.
            Assert.Contains(5, turnedAt);
            Assert.Contains(turnedAt, t => t < 5);
            BlackBlock restored = First<BlackBlock>(game);
            // Initialize with 1 restores UpTriangle with 6 touches; with 2 it restores
            // BigTriangleUp.
            restored.Initialize(300, 300, 1);
            Assert.Equal("UpTriangle", Engine.StateOf(restored.GetComponent<Animator>()));
            Assert.Equal(6, restored.numberOfTouched);
            restored.Initialize(300, 300, 2);
            Assert.Equal("BigTriangleUp", Engine.StateOf(restored.GetComponent<Animator>()));
        }
    }

    [Fact]
    public void GlowingBallPullsTheSunWhileItStaysInItsField()
    {
        using (GameSession game = new GameSession(level: 3))
        {
            game.Launch();
            GlowingBall ball = First<GlowingBall>(game);
            Vector3 p = ball.transform.position;
            // The sun is placed 2 units left of the ball and enters GlowTrigger. Six frames later
            // its x velocity must have grown by more than 2, which is a pull toward the ball.
            game.Run("warp " + (p.x - 2) + " " + p.y, "touch GlowTrigger");
            float pull = game.Sun.rb.velocity.x;
            game.Run("frames 6");
            Assert.True(game.Sun.rb.velocity.x > pull + 2f);
            game.Run("leave GlowTrigger");
        }
    }

    [Fact]
    public void ACaughtFeatherLightsTheSunForItsTime()
    {
        using (GameSession game = new GameSession(level: 4))
        {
            game.Launch();
            Feather feather = First<Feather>(game);
            Vector3 p = feather.transform.position;
            // Catching the feather must set FeatherOn, hide the feather's Main child, drop
            // gravityScale to 0.1 and log the feather sound.
            game.Run("warp " + p.x + " " + p.y, "touch Feather", "frames 1", "leave Feather");
            Assert.True(game.Sun.FeatherOn);
            Assert.False(feather.transform.Find("Main").gameObject.activeSelf);
            Assert.Equal(0.1f, game.Sun.rb.gravityScale, 3);
            Assert.Contains("sound: feather", game.Output);
            // Waiting featherTime plus one second must end the effect and restore gravityScale to
            // 1.
            game.Run("wait " + (game.Sun.featherTime + 1));
            Assert.False(game.Sun.FeatherOn);
            Assert.Equal(1f, game.Sun.rb.gravityScale);
        }
    }

    [Fact]
    public void EmptyFlyingOnlyCountsAsABounce()
    {
        using (GameSession game = new GameSession(level: 6))
        {
            game.Launch();
            EmptyFlying empty = First<EmptyFlying>(game);
            int bounces = Stats.blockTouchCount;
            // The bounce counts globally while the block's own numberOfTouched stays 0.
            game.Bounce(empty.gameObject);
            Assert.Equal(0, empty.numberOfTouched);
            Assert.Equal(bounces + 1, Stats.blockTouchCount);
        }
    }

    [Fact]
    public void EnoughFirstTouchesEarnFuelAndTheBirdSteersUntilItIsGone()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Launch();
            Bird bird = GameObject.Find("Bird").GetComponent<Bird>();
            game.Run("warp 20 30", "wait 2");
            // After two seconds the bird must have followed the sun past x 10.
            Assert.True(bird.transform.position.x > 10f);
            game.Run("press 1000 360", "frames 2");
            // While a press is held the bird's line renderer has 2 points; releasing clears them.
            Assert.Equal(2, bird.lineRenderer.positionCount);
            game.Run("release", "frames 1");
            Assert.Equal(0, bird.lineRenderer.positionCount);

            // Six first touches on distinct blocks earn one fuel unit. The control button stays
            // hidden before each bounce and appears only after the sixth, with currentControlTime
            // at 1 and only Unit1 shown.
            foreach (BlockBase block in game.FirstBlocks(6))
            {
                Assert.False(game.Shown("/Canvas/ControlButton"));
                game.Bounce(block.gameObject);
            }
            Assert.Equal(1f, game.Sun.currentControlTime);
            Assert.True(game.Shown("/Canvas/ControlButton"));
            Assert.True(game.Shown("/BirdFuel/Unit1"));
            Assert.False(game.Shown("/BirdFuel/Unit2"));

            // Starting bird control zeroes gravity and hides the button. A press near the
            // top-right corner lifts the sun while fuel drains, and two seconds later the single
            // unit is spent, control ends and gravity returns to 1.
            game.Run("send /CircleSun StartBirdControl");
            Assert.True(game.Sun.controlled);
            Assert.Equal(0f, game.Sun.rb.gravityScale);
            Assert.False(game.Shown("/Canvas/ControlButton"));
            game.Run("warp 20 20", "press 1270 710", "wait 0.5");
            Assert.True(game.Sun.rb.velocity.y > 0f);
            Assert.True(game.Sun.currentControlTime < 1f);
            game.Run("wait 2");
            Assert.False(game.Sun.controlled);
            Assert.Equal(1f, game.Sun.rb.gravityScale);
            Assert.False(game.Shown("/BirdFuel/Unit1"));
        }
    }

    [Fact]
    public void FuelIsCappedDrainsAtHalfRateBelowOneUnitAndShowsRoundedUp()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Launch();
            Sun sun = game.Sun;
            // With fuel already at maxControlTime, six bounces must not raise it past the cap, and
            // Gc.blockTouchCount ends at 0.
            sun.currentControlTime = sun.maxControlTime;
            foreach (BlockBase block in game.FirstBlocks(6)) game.Bounce(block.gameObject);
            Assert.Equal(sun.maxControlTime, sun.currentControlTime);
            Assert.Equal(0, game.Gc.blockTouchCount);

            // Worked drain: 3 units fall to 2.9 over six frames, while 0.5 falls only to 0.45 over
            // the same six frames, half the rate below one unit.
            sun.currentControlTime = 3f;
            game.Run("warp 0 30", "send /CircleSun StartBirdControl", "press 640 600", "frames 6");
            Assert.Equal(2.9f, sun.currentControlTime, 3);
            sun.currentControlTime = 0.5f;
            game.Run("frames 6");
            Assert.Equal(0.45f, sun.currentControlTime, 3);
            game.Run("release");

            Bird bird = GameObject.Find("Bird").GetComponent<Bird>();
            // With 2.3 units, Unit3 shows and Unit4 does not (rounded up), and Inbetween sits at
            // local x 0.3, the fraction. Exactly 2 hides both Unit3 and Inbetween.
            bird.SetFuelIndicator(2.3f, false);
            Assert.True(game.Shown("/BirdFuel/Unit3"));
            Assert.False(game.Shown("/BirdFuel/Unit4"));
            Assert.Equal(0.3f, GameObject.Find("/BirdFuel/Inbetween").transform.localPosition.x, 3);
            bird.SetFuelIndicator(2f, false);
            Assert.False(game.Shown("/BirdFuel/Unit3"));
            Assert.False(game.Shown("/BirdFuel/Inbetween"));
        }
    }

    [Fact]
    public void BackSunDrivesBackwardsForTenSecondsCountingOnlyWhileTheBirdDoesNotSteer()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Launch();
            Sun sun = game.Sun;
            // BackSun must set BackOn, play the SunBack animator state and log the back sound.
            game.Run("send /CircleSun BackSun");
            Assert.True(sun.BackOn);
            Assert.Equal("SunBack", Engine.StateOf(sun.GetComponent<Animator>()));
            Assert.Contains("sound: back", game.Output);
            // While BackOn is set, a right-side press drives the sun to negative x, the reverse of
            // the launch test.
            game.Run("warp 0 30", "press 1200 360", "wait 1");
            Assert.True(sun.rb.velocity.x < 0f);
            game.Run("release");
            sun.currentControlTime = 5f;
            // Twelve seconds under bird control do not end BackOn. After control is toggled off, 8
            // more seconds keep it on and 2 further seconds end it, returning the animator to
            // Base.
            game.Run("send /CircleSun StartBirdControl", "wait 12");
            Assert.True(sun.BackOn);
            game.Run("send /CircleSun ToggleControlled", "wait 8");
            Assert.True(sun.BackOn);
            game.Run("wait 2");
            Assert.False(sun.BackOn);
            Assert.Equal("Base", Engine.StateOf(sun.GetComponent<Animator>()));
        }
    }

    [Fact]
    public void AGhostWalksOnItsBlockAndTheLiveSunSendsItHomeForAPoint()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Launch();
            BlackGhost ghost = game.Active<BlackGhost>().First();
            // root.GetChild(0) is treated as the ghost's block. After six seconds the ghost must
            // have moved yet stay within localScale.x / 200 of that block's x.
            Transform main = ghost.transform.root.GetChild(0);
            float start = ghost.transform.position.x;
            game.Run("wait 6");
            Assert.NotEqual(start, ghost.transform.position.x);
            Assert.InRange(ghost.transform.position.x, main.position.x - main.localScale.x / 200, main.position.x + main.localScale.x / 200);

            Vector3 p = ghost.transform.position;
            // Touching the ghost hides its first child and shows its second in LineLightOn. It
            // also adds one point, sets Stats.ghostCount to 1, sets the tutorial's delayMethod and
            // plays GhostParticles at the ghost's x.
            game.Run("warp " + p.x + " " + p.y, "touch BlackGhost", "frames 1", "leave BlackGhost");
            Assert.False(ghost.transform.GetChild(0).gameObject.activeSelf);
            Assert.True(ghost.transform.GetChild(1).gameObject.activeSelf);
            Assert.Equal("LineLightOn", Engine.StateOf(ghost.transform.GetChild(1).GetComponent<Animator>()));
            Assert.Equal("1", game.Text("/Canvas/Points"));
            Assert.Equal(1, Stats.ghostCount);
            Assert.NotNull(game.Gc.tutorial.delayMethod);
            ParticleSystem particles = GameObject.Find("GhostParticles").GetComponent<ParticleSystem>();
            Assert.True(particles.isPlaying);
            Assert.Equal(p.x, particles.transform.position.x, 1);
            // A second touch of the same ghost adds no point.
            game.Run("touch BlackGhost", "frames 1", "leave BlackGhost");
            Assert.Equal("1", game.Text("/Canvas/Points"));
        }
    }

    [Fact]
    public void GhostAchievementsAreReportedOnceEach()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Run("frames 2");
            // Worked trace: 24 points report nothing. The next point reaches 25 and reports the 25
            // achievement, then 26 plus 24 reaches 50 and reports the 50 one, and the final point
            // to 51 repeats neither.
            game.Gc.AddPoints(24);
            Assert.DoesNotContain("achievement:", game.Output);
            game.Gc.AddPoints(1);
            game.Gc.AddPoints(1);
            game.Gc.AddPoints(24);
            game.Gc.AddPoints(1);
            Assert.Single(game.Output.Split('\n'), l => l == "achievement: achievement_25_ghosts 100");
            Assert.Single(game.Output.Split('\n'), l => l == "achievement: achievement_50_ghosts 100");
        }
    }

    [Fact]
    public void EverySoundPlaysOnItsSourceAndNoneWhileSoundsAreOff()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Run("frames 2");
            AudioManage audio = game.Gc.soundManager;
            System.Action playAll = () =>
            {
                audio.Playflame();
                audio.PlayPowerFlame();
                audio.PlayControl();
                audio.PlayFeather();
                audio.PlayBirdCall();
                audio.PlayActivateBack();
                audio.PlayRandomSound();
                audio.PlayBlackBlock(0);
                audio.PlayButtonSound();
                audio.PlayChurchSound();
                audio.PlayPlusOneSound();
                audio.PlayPressControl();
                audio.PlayShowControl();
                audio.PlayTutoShowSlide();
                audio.PlayControlStart();
                audio.PlayControlStop();
                audio.PlayDeadBounce();
                audio.PlayDie();
                audio.PlayGameSound(audio.Roar, true);
            };
            // Sound lines are counted before and after each run, so output from earlier frames
            // does not affect the check.
            int before = Sounds(game);
            playAll();
            Assert.Equal(before + 20, Sounds(game));
            // The power flame keeps its source playing until StopPowerFlame is called.
            Assert.True(audio.SunPowerFlameAS.isPlaying);
            audio.StopPowerFlame();
            Assert.False(audio.SunPowerFlameAS.isPlaying);
            audio.PauseAllSounds(true);
            // While paused, every AudioSource under the manager must be either stopped or paused.
            Assert.All(audio.GetComponentsInChildren<AudioSource>(), s => Assert.True(!s.isPlaying || s.isPaused));
            audio.PauseAllSounds(false);

            // After ToggleSounds, the same calls must add no sound lines.
            game.Gc.ToggleSounds();
            before = Sounds(game);
            playAll();
            Assert.Equal(before, Sounds(game));
        }
    }

    static int Sounds(GameSession game)
    {
        // Counts Output lines starting with "sound: ", the prefix all sound checks rely on.
        return game.Output.Split('\n').Count(l => l.StartsWith("sound: "));
    }

    [Fact]
    public void TheFingerGuideFollowsThePressOnTheFirstLevelsOnly()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Launch();
            // On level 1 a held press shows OneFinger and OneFingerDown. Adding Space switches to
            // the TwoFingers images, and releasing hides them.
            game.Run("warp 0 30", "press 1000 360", "frames 5");
            Assert.True(game.Shown("/Canvas/Guide/OneFinger"));
            Assert.True(game.Shown("/Canvas/Guide/OneFingerDown"));
            game.Run("keydown Space", "frames 3");
            Assert.True(game.Shown("/Canvas/Guide/TwoFingers"));
            Assert.True(game.Shown("/Canvas/Guide/TwoFingersDown"));
            Assert.False(game.Shown("/Canvas/Guide/OneFinger"));
            game.Run("keyup Space", "release", "frames 2");
            Assert.False(game.Shown("/Canvas/Guide/TwoFingers"));
            // With an upward velocity of 15, a press shows OneFingerUp instead.
            game.Sun.rb.velocity = new Vector2(0, 15);
            game.Run("press 1000 360", "frames 2");
            Assert.True(game.Shown("/Canvas/Guide/OneFingerUp"));
            game.Run("release", "frames 1");
            // Raising userTargetLevel to 3 stops the guide from appearing.
            game.Gc.userTargetLevel = 3;
            game.Run("warp 0 30", "press 1000 360", "frames 5");
            Assert.False(game.Shown("/Canvas/Guide/OneFinger"));
        }
    }
}
