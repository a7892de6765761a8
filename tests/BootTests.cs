/*
 * Checks a first launch: after ten frames the intro box is shown, with three suns, no flags and
 * checkpoint zero.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void FreshStartShowsIntroWithThreeLivesAndNoCheckpoint()
    {
        using (GameSession game = new GameSession())
        {
            game.Run("frames 10");
            Assert.True(game.Shown("/Canvas/tutorial/Boxes/Intro"));
            Assert.Equal("3", game.Gc.sunsText.text);
            Assert.Equal("0", game.Gc.flagText.text);
            Assert.Equal("0", game.Gc.CheckpointNumber.text);
            Assert.Equal(0, game.Gc.flagCount);
        }
    }
}
