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
            string printed = Play.Game("a", "a", "down", "a");
            Assert.Contains("World\nLevel\n1\n2\nMoney\n350\nLives\n20\nWaves\n4\nBriefing\nA longer road and faster troops.", printed);
            Assert.Contains("϶ Keep at least 16 lives.\n϶ End with at least 300$.\n(A) OK", printed);
            printed = Play.Game("a", "a", "down", "a", "a", "wait 60");
            Assert.DoesNotContain("Briefing", Play.LastScreen(printed));
            Assert.Contains("350$", Play.LastScreen(printed));
        }

        [Fact]
        public void TheWheelListsOnlyTheLevelsTurretsAndTurnsWithLeftAndRight()
        {
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "up", "a", "right", "right", "left" }));
            Assert.Contains("< Basic Turret  100$ >\nA cheap all-round gun against ground units.", printed);
            Assert.Contains("< Cannon  200$ >\nSlow, heavy shots against ground units.", printed);
            Assert.DoesNotContain("Gatling", printed);
            Assert.Contains("< Cannon  200$ >", Play.LastScreen(printed));
        }

        [Fact]
        public void APurchaseCountsTheMoneyDownAndShowsWhatWasSpent()
        {
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "wait 60", "up", "left", "a", "a", "a", "wait 10" }));
            Assert.Contains("-100$\n2", Play.LastScreen(printed));
            Assert.Contains("-100$\n200$", Play.Game(Play.Lines(Play.FirstLevel, new[] { "wait 60", "up", "left", "a", "a", "a", "wait 60" })));
        }

        [Fact]
        public void ABossWaveIsAnnounced()
        {
            // World 1's last level, a cannon and a basic turret by the road, then on to its boss.
            string printed = Play.Game("a", "a", "down", "down", "a", "a", "down", "a", "right", "a", "a",
                "up", "up", "left", "left", "a", "a", "a", "wait 4860");
            Assert.Contains("Warning: boss approaching!", Play.LastScreen(printed));
        }

        [Fact]
        public void ThePauseMenuResumesAndItsExitAsksFirst()
        {
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "wait 60", "start", "a", "start", "down", "down", "a", "b", "a", "a" }));
            Assert.Contains("[Paused]\n> Resume\n  Retry\n  Exit", printed);
            Assert.Contains("----\n300$\n----\n[Paused]", printed);
            Assert.Contains("[Exit] Leave this battle? Its progress is lost.\n(A) OK  (B) Cancel", printed);
            Assert.Contains("> Exit\n(A) OK  (B) Back\n----\n[Paused]", printed);
            Assert.Contains("[Campaign]", Play.LastScreen(printed));
        }

        [Fact]
        public void AnUnpluggedPadOrTheGuidePausesTheGame()
        {
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "wait 60", "unplug", "plug", "a", "guide", "wait 10", "guide" }));
            Assert.Contains("----\n300$\n----\n[Paused]\n> Resume\n  Retry\n  Exit\n(A) OK  (B) Back\n----\n300$\n----\n[Paused]", printed);
            Assert.Contains("300$", Play.LastScreen(printed));
        }
    }
}
