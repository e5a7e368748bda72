using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using PureDefense.Logic.Mode.Campaign;
using PureDefense.Logic.Stage;
using Quasar.GameUtils.Logic.Mode;
using Xunit;

namespace PureDefense.Tests
{
    /// <summary>
    /// Levels played from the program's start to their results, and what follows them.
    /// </summary>
    public class PlayTests
    {
        private static Stage LastStage
        {
            get { return (Stage)GameManager.CurrentGame.Stage; }
        }

        [Fact]
        public void ALevelWonWithTwoTurretTypesSpendsThenEarnsAndCountsItsMedals()
        {
            string printed = Play.Game(Play.Lines(Play.FirstLevel, Play.TwoTurrets, Play.ToTheEnd, new[] { "b" }));
            Assert.Equal(new[] { Turret.TurretTypes.Standard, Turret.TurretTypes.Cannon }, LastStage.Turrets.Select(t => t.TurretType));
            Assert.Contains("-200$", printed);
            Assert.Contains("[Results]\nBattle outcome\nϫϫ", printed);
            Assert.Contains("Ϸ Survive every wave.", printed);
            Assert.Contains("Victory", printed);
            Assert.True(LastStage.Player.Money > 0);
            int medals = int.Parse(Regex.Match(Play.LastScreen(printed), "Medals: (\\d) of 9").Groups[1].Value);
            Assert.True(medals >= 2);
        }

        [Fact]
        public void EnemiesLetThroughFailTheLivesObjective()
        {
            string printed = Play.Game(Play.Lines(Play.FirstLevel, Play.ToTheEnd));
            Assert.Equal(20 - 12, LastStage.Player.Lives);
            Assert.Contains("Victory", printed);
            Assert.Contains("ϸ Keep at least 18 lives.", printed);
        }

        [Fact]
        public void ALevelLostGivesNoMedalAndGoesOnToTheLevelSelect()
        {
            string printed = Play.Game("a", "a", "down", "a", "a", "wait 3600", "wait 3600", "a");
            Assert.Equal(0, LastStage.Player.Lives);
            Assert.Contains("Defeat", printed);
            Assert.Contains("ϬϬϬ", printed);
            Assert.Contains("[Campaign]\n  World 1 >", Play.LastScreen(printed));
        }

        [Fact]
        public void TheResultsContinueToTheNextLevelRetryOrGoBack()
        {
            string[] won = Play.Lines(Play.FirstLevel, Play.ToTheEnd);
            Assert.Contains("A longer road and faster troops.", Play.LastScreen(Play.Game(Play.Lines(won, new[] { "a" }))));
            Assert.Contains("Enemy scouts are coming down the road.", Play.LastScreen(Play.Game(Play.Lines(won, new[] { "x" }))));
            Assert.Contains("[Campaign]\n  World 1 >", Play.LastScreen(Play.Game(Play.Lines(won, new[] { "b" }))));
        }

        [Fact]
        public void AnUpgradeIsAppliedOnTheTurret()
        {
            Play.Game(Play.Lines(Play.FirstLevel, new[] { "up", "left", "a", "a", "a", "wait 1080", "a" }));
            Assert.Equal(1, LastStage.Turrets[0].UpgradeLevel);
        }

        [Fact]
        public void ACarePackageIsTakenFromTheHelipad()
        {
            // World 1's second level: its helipad is three cells left and one up of the cursor, and
            // a package lands on it after 30 s.
            string[] toTheHelipad = { "a", "a", "down", "a", "a", "left", "left", "left", "up", "wait 1900" };
            Play.Game(toTheHelipad);
            Assert.NotEqual(CarePackages.Count, LastStage.Map.GetCarePackage(new Vector2(4, 3)));
            Play.Game(Play.Lines(toTheHelipad, new[] { "a", "a" }));
            Assert.Equal(Player.PlayerStates.Playing, LastStage.Player.State);
            Assert.Equal(CarePackages.Count, LastStage.Map.GetCarePackage(new Vector2(4, 3)));
        }

        [Fact]
        public void ALockedWorldOpensOnceEnoughMedalsAreEarned()
        {
            // The first world's medals as a new game has them.
            System.Array.Clear(CampaignUnlockData.Instance.GetWorldData(0).LevelMedals);
            Assert.Contains("[Locked] This world needs 3 medals in all.", Play.LastScreen(Play.Game("a", "right", "a")));
            // One basic turret wins the first level with all three medals.
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "up", "left", "a", "a", "a" }, Play.ToTheEnd, new[] { "b", "right", "a" }));
            Assert.Contains("ϫϫϫ", printed);
            Assert.Contains("[Campaign]\n> Level 1\n  Level 2\n  Level 3", Play.LastScreen(printed));
        }
    }
}
