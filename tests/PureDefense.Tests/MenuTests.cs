/*
 * Runs the whole program through Play.Game with a script of input lines and matches the printed
 * text. Screens are separated by "----" lines, and Play.LastScreen cuts from the last separator
 * on. The selected menu entry is shown by a leading "> ". Each test starts from the main menu with
 * empty campaign data, because Play.Game resets both before every run.
 */
using System.Linq;
using System.Text.RegularExpressions;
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
        public void HowToPlayShowsItsElevenPagesInOrderAndGoesBack()
        {
            string[] openings = { "Enemies come in at the gates", "Every enemy that reaches the base", "Move the cursor",
                "Turn the wheel", "Turrets cost money", "Anti-air turrets", "The freeze gun", "A solar plant",
                "Turrets gain experience", "Care packages land", "Win a level for a medal" };
            // "down" selects How to play and "a" opens page 1. Ten "right" inputs turn to pages 2
            // through 11, and "b" returns to the main menu.
            string printed = Play.Game(new[] { "down", "a" }.Concat(Enumerable.Repeat("right", 10)).Concat(new[] { "b" }).ToArray());
            // Only page screens begin with "< ", the left arrow of the "< n/11 >" header.
            string[] pages = printed.Split("----\n").Where(screen => screen.StartsWith("< ")).ToArray();
            Assert.Equal(11, pages.Length);
            for (int page = 0; page < 11; page++)
                Assert.StartsWith("< " + (page + 1) + "/11 >\n" + openings[page], pages[page]);
            Assert.Contains("[Pure Defense]", Play.LastScreen(printed));
        }

        [Fact]
        public void SettingsSwitchTheCameraModeAndKeepIt()
        {
            // The camera must be shown as Overview at some point, must end as Follow, and the
            // static config read after the run must also hold Follow.
            string printed = Play.Game("down", "down", "a", "a", "b", "down", "down", "a");
            Assert.Contains("> Camera: Overview", printed);
            Assert.Contains("> Camera: Follow", Play.LastScreen(printed));
            Assert.Equal(Items.Game.GameCamera.CameraModes.Follow, PureDefenseGame.GameConfig.CameraMode);
        }

        [Fact]
        public void TheWorldSelectTurnsBothWaysAndGoesBack()
        {
            // Seven world screens are asked for but only five are expected. The "left" on world 1
            // and the third "right" on world 3 print no new world line, and the outer arrows are
            // blank at both ends.
            string printed = Play.Game("a", "left", "right", "right", "right", "left", "left", "b");
            Assert.Equal(new[] { "  World 1 >", "< World 2 >", "< World 3  ", "< World 2 >", "  World 1 >" },
                Regex.Matches(printed, "[< ] World \\d [ >]").Select(match => match.Value));
            // World 3 is locked behind the 8-medal gate while no medals have been earned.
            Assert.Contains("< World 3  \nMedals: 0 of 9\nThis world needs 8 medals in all.", printed);
            Assert.Contains("> Campaign", Play.LastScreen(printed));
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            // Play.Game returns only when the run ends; the last screen printed must have Exit
            // selected.
            string printed = Play.Game("down", "down", "down", "a", "up", "a");
            Assert.Contains("> Exit", Play.LastScreen(printed));
        }

        [Fact]
        public void RetryFromThePauseMenuLoadsTheLevelAgain()
        {
            // After 600 waits, "start" pauses, "down" selects Retry, and "a" takes it, so the
            // first level's briefing is shown again.
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "wait 600", "start", "down", "a" }));
            Assert.Contains("[Paused]\n  Resume\n> Retry", printed);
            Assert.Contains("Enemy scouts are coming down the road.", Play.LastScreen(printed));
        }
    }
}
