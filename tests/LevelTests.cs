/*
 * Drives a GameSession through levels and checks how the block machine lays out the stored level
 * story. It covers which blocks appear and at what heights, where the flag stands, what a first
 * flag touch changes, and how the expanded story repeats and replays past its end. It also covers
 * when the checkpoint distance is reached, what a death restores, and when far-left blocks leave
 * the scene. Each test holds its session in a using block, so the session is disposed before the
 * next test starts. Machine and Flyer are shared helpers that read the live scene each time they
 * are used.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// The object is looked up by name on every access, so after a restart or reload it returns the
    /// BlockMachine of the current scene.
    /// </summary>
    static BlockMachine Machine { get { return GameObject.Find("BlockMachine").GetComponent<BlockMachine>(); } }

    /// <summary>
    /// Blocks of these three types are the flyers, which the first test expects at a height of 10
    /// or more; every other block counts as ground at a height of 0.
    /// </summary>
    static bool Flyer(BlockBase b) { return b is Feather || b is GlowingBall || b is EmptyFlying; }

    [Fact]
    public void StartLaysTheSavedLevelWithItsFlagOnTheLastGroundBlock()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Run("frames 2");
            Level level = GameStory.gameStory[1];
            Assert.Same(level, Machine.currentLvlInfo);
            BlockBase[] blocks = game.Active<BlockBase>();
            // Instantiate appends "(Clone)" to a copied object's name, so the suffix is stripped
            // before the name is matched against the level's block list.
            Assert.All(blocks, b => Assert.Contains(b.name.Replace("(Clone)", ""), level.blocks));
            BlockBase[] ground = blocks.Where(b => !Flyer(b)).ToArray();
            Assert.All(ground, b => Assert.Equal(0f, b.transform.position.y));
            Assert.All(blocks.Where(Flyer), b => Assert.True(b.transform.position.y >= 10f));
            Assert.Contains(blocks, Flyer);
            Assert.NotEmpty(game.Active<BlackGhost>());
            Flag flag = Assert.Single(game.Active<Flag>());
            // The flag's root block must share the x of the right-most ground block, so the flag
            // stands on the level's last ground block; flyers are left out of the maximum.
            Assert.Equal(ground.Max(b => b.transform.position.x), flag.GetParent().GetRootGO().transform.position.x);
            // For level 1 the flag label reads "2", one above the level index.
            Assert.Equal("2", flag.GetComponentInChildren<Text>().text);
        }
    }

    [Fact]
    public void FirstTouchOfTheFlagBlockIsTheCheckpointAndLaysTheNextLevel()
    {
        using (GameSession game = new GameSession())
        {
            game.Launch();
            Flag flag = Assert.Single(game.Active<Flag>());
            float end = flag.GetParent().GetRootGO().transform.position.x;
            // Bouncing on the flag's root block is the first touch, which marks it as the last
            // touched flag and sends the ActivateCheckpoint event.
            game.Bounce(flag.GetParent().GetRootGO());
            Assert.Same(flag, game.Gc.GetLastTouchedFlag());
            Assert.Equal("GlowingLight", Engine.StateOf(flag.GetComponent<Animator>()));
            Assert.Contains("event: ActivateCheckpoint {Level number=1", game.Output);
            // Hints are closed before the 8 second wait, and the counters and the new layout are
            // read only after that wait.
            game.CloseHints();
            game.Run("wait 8");
            Assert.Equal("1", game.Text("/Canvas/FlagProgression"));
            // One checkpoint reached from level 0 saves both FlagCount and TargetLevel as 1, and
            // the machine then holds story entry 1.
            Assert.Equal(1, PlayerPrefs.GetInt("FlagCount"));
            Assert.Equal(1, PlayerPrefs.GetInt("TargetLevel"));
            Assert.Same(GameStory.gameStory[1], Machine.currentLvlInfo);
            BlockBase[] blocks = game.Active<BlockBase>();
            Assert.Contains(blocks, b => b is BigBlock);
            // Every block of the new layout lies at or to the right of the old flag block's x, so
            // the next level continues from where the first one ended; the message names the block
            // and both positions.
            Assert.All(blocks, b => Assert.True(b.transform.position.x >= end, b.name + " " + b.transform.position + " " + end));
            Assert.True(game.Shown("/Environments/Environment1"));
            Assert.False(game.Shown("/Environments/Environment0"));
            // The third argument compares to 3 decimal places.
            Assert.Equal(1.5f, GameObject.Find("/StarDust/Floor").transform.position.y, 3);
            Assert.True(game.Shown("/Canvas/Points"));
            Assert.False(game.Gc.IsHardPaused());
            Assert.False(game.Sun.rb.isKinematic);
        }
    }

    [Fact]
    public void StoryIsExpandedAndPastItsEndReusesARememberedEntry()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("frames 1");
            // Each full story entry fills levelExtends + 1 slots of the expanded story; an entry
            // with levelExtends 1 fills two slots, and the next assertion checks that both slots
            // hold the same Level object.
            Assert.Equal(GameStory.gameStoryFull.Sum(l => l.levelExtends + 1), GameStory.gameStory.Length);
            int repeated = System.Array.FindIndex(GameStory.gameStory, l => l.levelExtends > 0);
            Assert.Same(GameStory.gameStory[repeated], GameStory.gameStory[repeated + 1]);

            GameController gc = game.Gc;
            // While the story has not ended, the level index maps straight to the story index:
            // level 2 gives gameStory[2].
            gc.currentLevel = 2;
            Assert.Same(GameStory.gameStory[2], gc.GetStory());
            Assert.False(gc.gameStoryEnded);

            int length = GameStory.gameStory.Length;
            // With current and target level one past the story length, GetStory chooses a replayed
            // entry in 1..length-1; five further GetStory calls return the same index, so the
            // choice is kept rather than drawn again.
            gc.flagCount = length + 5;
            gc.userTargetLevel = gc.currentLevel = length + 1;
            gc.GetStory();
            int replayed = gc.GetCurrentStory();
            Assert.InRange(replayed, 1, length - 1);
            for (int i = 0; i < 5; i++)
            {
                gc.GetStory();
                Assert.Equal(replayed, gc.GetCurrentStory());
            }
        }
        // top is two past the last index of the expanded story, so this session starts beyond the
        // end; seed 5 fixes the random pick.
        int top = GameStory.gameStoryFull.Sum(l => l.levelExtends + 1) + 1;
        using (GameSession game = new GameSession(level: top, seed: 5))
        {
            game.Launch();
            Level entry = Machine.currentLvlInfo;
            int story = game.Gc.GetCurrentStory();
            Assert.True(game.Gc.gameStoryEnded);
            Assert.InRange(story, 1, top - 2);
            // The flag text shows the level over the last story index; with top 10 it reads
            // "10/8".
            Assert.Equal(top + "/" + (top - 2), game.Gc.flagText.text);
            // The replayed entry must survive both a death and a restart with a different seed.
            game.Run("touch Water", "wait 12");
            Assert.Equal(story, game.Gc.GetCurrentStory());
            Assert.Same(entry, Machine.currentLvlInfo);
            game.Restart(seed: 9);
            game.Run("frames 2");
            Assert.Equal(story, game.Gc.GetCurrentStory());
        }
    }

    [Fact]
    public void CheckpointComesAtTheLevelLengthInKilometerFactorUnits()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("frames 1");
            GameController gc = game.Gc;
            gc.currentLevel = 0;
            gc.GetStory();
            // With the default factor the checkpoint comes at kmLength times 10 units: with
            // kmLength 3, 29.5 units falls short and 30 reaches it.
            int km = GameStory.gameStory[0].kmLength;
            gc.SetNewCheckPoint();
            gc.AddTraveled(km * 10 - 0.5f);
            Assert.False(gc.IsCheckPoint());
            gc.AddTraveled(0.5f);
            Assert.True(gc.IsCheckPoint());
            // SetNewCheckPoint restarts the distance count; without it the earlier travel would
            // already pass the check.
            gc.SetNewCheckPoint();
            // A factor of 20 doubles the distance needed, so km * 10 units is only halfway.
            gc.kilometerFactor = 20f;
            gc.AddTraveled(km * 10);
            Assert.False(gc.IsCheckPoint());
            gc.AddTraveled(km * 10);
            Assert.True(gc.IsCheckPoint());
        }
    }

    [Fact]
    public void AfterADeathTheSameLayoutComesBackWithTheBlocksTouchCounts()
    {
        using (GameSession game = new GameSession(level: 2))
        {
            game.Launch();
            // The basic block chosen has no BlackGhost child, so bouncing on it is a plain touch.
            BasicBlock basic = game.Active<BasicBlock>().First(b => b.GetComponentInChildren<BlackGhost>() == null);
            BlackBlock black = game.Active<BlackBlock>().First();
            // The sorted x positions of all active blocks form the layout that must come back
            // after the death.
            float[] layout = game.Active<BlockBase>().Select(b => b.transform.position.x).OrderBy(x => x).ToArray();
            game.Bounce(basic.gameObject);
            // The black block is bounced up to five times, stopping as soon as its animator
            // reaches UpTriangle, because the test does not fix how many touches that takes.
            for (int i = 0; i < 5 && Engine.StateOf(black.GetComponent<Animator>()) != "UpTriangle"; i++) game.Bounce(black.gameObject);
            Assert.Equal("UpTriangle", Engine.StateOf(black.GetComponent<Animator>()));
            Assert.False(basic.transform.Find("Main/TriangleGrass").gameObject.activeSelf);

            // After drowning and 12 seconds, level 2 is laid out again with the same x positions.
            // The basic block keeps a touch count of 1 and shows its TriangleGrass again. The
            // black block's animator reports no state.
            game.Run("touch Water", "wait 12");
            Assert.Equal(2, game.Gc.GetCurrentLevel());
            Assert.Equal(layout, game.Active<BlockBase>().Select(b => b.transform.position.x).OrderBy(x => x).ToArray());
            Assert.True(basic.gameObject.activeSelf);
            Assert.Equal(1, basic.numberOfTouched);
            Assert.True(basic.transform.Find("Main/TriangleGrass").gameObject.activeSelf);
            Assert.True(black.gameObject.activeSelf);
            Assert.Null(Engine.StateOf(black.GetComponent<Animator>()));
        }
    }

    [Fact]
    public void BlocksFarLeftOfTheCameraGoBackToThePoolOnlyWhileTheMachineRuns()
    {
        using (GameSession game = new GameSession(level: 1))
        {
            game.Launch();
            // Half the widest frustum width is the camera's reach; warping the sun that far plus
            // 15 units past the first block puts the block well behind the camera's left edge.
            float distance = GameObject.Find("MainCamera").GetComponent<MainCamera>().GetMaxFrustumWidth() / 2;
            BlockBase first = game.Active<BlockBase>().OrderBy(b => b.transform.position.x).First();
            string far = "warp " + (first.transform.position.x + distance + 15) + " 40";
            // While the machine is paused the far block stays active; after reloadScene(0) the
            // same warp deactivates it, so blocks are returned to the pool only while the machine
            // runs.
            Machine.Pause();
            game.Run(far, "wait 2");
            Assert.True(first.gameObject.activeSelf);
            game.Gc.reloadScene(0);
            game.Run("wait 3", far, "wait 2");
            Assert.False(first.gameObject.activeSelf);
        }
    }
}
