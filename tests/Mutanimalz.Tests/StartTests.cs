/*
 * Starts the game in a GameRunner, runs 30 frames, then checks that the intro scene is showing and
 * a video configuration is set.
 */
using Xunit;

namespace Mutanimalz.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameStartsOnTheIntro()
        {
            using (GameRunner runner = new GameRunner())
            {
                runner.Frames(30);

                Assert.Same(runner.Game.IntroScene, runner.Scene);
                Assert.NotNull(runner.Game.Configuration.Video);
            }
        }
    }
}
