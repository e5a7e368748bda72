/*
 * Drives the stage screen from the program's start and matches the printed screens. The money
 * display counts toward its new value over several screens, so purchase checks take a range
 * mid-count and an exact value on the last screen. The first level starts at 300$ and the second
 * at 350$.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace PureDefense.Tests
{
    /// <summary>
    /// The stage screen: briefing, purchase wheel, money, boss warning and pauses, played from the
    /// program's start.
    /// </summary>
    public class StageScreenTests
    {
        [Fact]
        public void TheBriefingShowsTheLevelAndAcceptingItStartsPlay()
        {
            // The same first five inputs as the lost-level test reach world 1's second level. One
            // "a" accepts its briefing, and "wait 60" prints the play screen without it.
            string printed = Play.Game("a", "a", "down", "a", "a", "wait 60");
            Assert.Contains("World\nLevel\n1\n2\nMoney\n350\nLives\n20\nWaves\n4\nBriefing\nA longer road and faster troops.", printed);
            Assert.Contains("϶ Keep at least 16 lives.\n϶ End with at least 300$.\n(A) OK", printed);
            Assert.DoesNotContain("Briefing", Play.LastScreen(printed));
            Assert.Contains("350$", Play.LastScreen(printed));
        }

        [Fact]
        public void TheWheelListsOnlyTheLevelsTurretsAndTurnsWithLeftAndRight()
        {
            // After "up" and "a" open the wheel, two "right" inputs and one "left" end on the
            // Cannon. The Gatling must appear on no screen, because this level does not offer it.
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "up", "a", "right", "right", "left" }));
            Assert.Contains("< Basic Turret  100$ >\nA cheap all-round gun against ground units.", printed);
            Assert.Contains("< Cannon  200$ >\nSlow, heavy shots against ground units.", printed);
            Assert.DoesNotContain("Gatling", printed);
            Assert.Contains("< Cannon  200$ >", Play.LastScreen(printed));
        }

        [Fact]
        public void APurchaseCountsTheMoneyDownAndShowsWhatWasSpent()
        {
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "wait 60", "up", "left", "a", "a", "a", "wait 60" }));
            // The first screen after the purchase shows -100$ and a balance strictly between 300$
            // and 200$ (201 to 299) while the count runs. After "wait 60" the last screen shows
            // exactly 200$.
            Assert.InRange(int.Parse(Regex.Match(printed, "-100\\$\n(\\d+)\\$").Groups[1].Value), 201, 299);
            Assert.Contains("-100$\n200$", Play.LastScreen(printed));
        }

        [Fact]
        public void OnlyABossWaveIsAnnouncedAsItNears()
        {
            // World 1's last level, a cannon and a basic turret by the road: a screen a second over
            // the 80 s of its four other waves, a pause, then a second on, its boss wave (85 s) nears.
            string printed = Play.Game(Play.Lines(new[] { "a", "a", "down", "down", "a", "a", "down", "a", "right", "a", "a",
                "up", "up", "left", "left", "a", "a", "a" }, Enumerable.Repeat("wait 60", 80).ToArray(), new[] { "start", "a", "wait 60" }));
            // Nothing printed before the pause may carry a warning, so none of the four earlier
            // waves is announced.
            Assert.DoesNotContain("Warning", printed.Substring(0, printed.IndexOf("[Paused]")));
            Assert.Contains("Warning: boss approaching!", Play.LastScreen(printed));
        }

        [Fact]
        public void ThePauseMenuResumesAndItsExitAsksFirst()
        {
            // "start" pauses and "a" resumes. "up", "left", "a" opens the wheel and "b" closes it.
            // "start" pauses again, "down down a" asks to exit, "b" cancels, and the last "a a"
            // leaves for the campaign screen.
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "wait 60", "start", "a", "up", "left", "a", "b",
                "start", "down", "down", "a", "b", "a", "a" }));
            Assert.Contains("[Paused]\n> Resume\n  Retry\n  Exit", printed);
            // Resumed, play goes on: the purchase wheel opens.
            Assert.Contains("(A) OK  (B) Back\n----\n300$\n----\n300$\n< Basic Turret  100$ >", printed);
            Assert.Contains("[Exit] Leave this battle? Its progress is lost.\n(A) OK  (B) Cancel", printed);
            Assert.Contains("> Exit\n(A) OK  (B) Back\n----\n[Paused]", printed);
            Assert.Contains("[Campaign]", Play.LastScreen(printed));
        }

        [Fact]
        public void AnUnpluggedPadOrTheGuidePausesTheGame()
        {
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "wait 60", "unplug", "plug", "a", "guide", "wait 10", "guide" }));
            // The unplug pauses after a 300$ screen, "a" resumes to another 300$ screen, and
            // "guide" pauses once more.
            Assert.Contains("----\n300$\n----\n[Paused]\n> Resume\n  Retry\n  Exit\n(A) OK  (B) Back\n----\n300$\n----\n[Paused]", printed);
            // The second "guide" resumes play, so the run ends on a play screen showing 300$.
            Assert.Contains("300$", Play.LastScreen(printed));
        }
    }
}
