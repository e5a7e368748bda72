using System.Linq;
using Xunit;

namespace PureDefense.Tests
{
    /// <summary>
    /// The start and the menus, played from the program's start.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void TheGameStartsOnTheMainMenu()
        {
            Assert.Contains("[Pure Defense]\n> Campaign\n  How to play\n  Settings\n  Exit", Play.Game());
        }

        [Fact]
        public void HowToPlayTurnsEveryPageAndGoesBack()
        {
            string printed = Play.Game(new[] { "down", "a" }.Concat(Enumerable.Repeat("right", 11)).Concat(new[] { "b" }).ToArray());
            for (int page = 1; page <= 11; page++)
                Assert.Contains("< " + page + "/11 >", printed);
            Assert.Contains("Win a level for a medal", printed);
            Assert.Equal(1, printed.Split("< 11/11 >").Length - 1);
            Assert.Contains("[Pure Defense]", Play.LastScreen(printed));
        }

        [Fact]
        public void SettingsSwitchTheCameraModeAndKeepIt()
        {
            string printed = Play.Game("down", "down", "a", "a", "b", "down", "down", "a");
            Assert.Contains("> Camera: Overview", printed);
            Assert.Contains("> Camera: Follow", Play.LastScreen(printed));
            Assert.Equal(Items.Game.GameCamera.CameraModes.Follow, PureDefenseGame.GameConfig.CameraMode);
        }

        [Fact]
        public void TheWorldSelectTurnsRefusesALockedWorldAndGoesBack()
        {
            string printed = Play.Game("a", "left", "right", "right", "a", "a", "left", "left", "b");
            Assert.Contains("< World 3  \nMedals: 0 of 9\nThis world needs 8 medals in all.", printed);
            Assert.Contains("[Locked] This world needs 8 medals in all.\n(A) OK", printed);
            Assert.Contains("  World 1 >", printed);
            Assert.Contains("> Campaign", Play.LastScreen(printed));
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            string printed = Play.Game("down", "down", "down", "a", "up", "a");
            Assert.Contains("> Exit", Play.LastScreen(printed));
        }

        [Fact]
        public void RetryFromThePauseMenuLoadsTheLevelAgain()
        {
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "wait 600", "start", "down", "a" }));
            Assert.Contains("[Paused]\n  Resume\n> Retry", printed);
            Assert.Contains("Enemy scouts are coming down the road.", Play.LastScreen(printed));
        }
    }
}
