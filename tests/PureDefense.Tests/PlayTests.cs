/*
 * Plays levels from the main menu through their results, then inspects the game Play.Game leaves
 * in GameManager.CurrentGame. After the run returns, that game still holds its stage, turrets,
 * player and map. The result rows, such as "ϫϫϬ" and the objective marks, are compared exactly as
 * printed.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using PureDefense.Logic;
using PureDefense.Logic.Stage;
using Quasar.GameUtils.Logic.Mode;
using Quasar.Global;
using Xunit;

namespace PureDefense.Tests
{
    /// <summary>
    /// Levels played from the program's start to their results, and what follows them.
    /// </summary>
    public class PlayTests
    {
        /// <summary>
        /// This reads the stage of the game left by the most recent Play.Game call in this test.
        /// </summary>
        private static Stage LastStage
        {
            get { return (Stage)GameManager.CurrentGame.Stage; }
        }

        [Fact]
        public void ALevelWonWithTwoTurretTypesSpendsThenEarnsAndCountsItsMedals()
        {
            string printed = Play.Game(Play.Lines(Play.FirstLevel, Play.TwoTurrets, Play.ToTheEnd, new[] { "b" }));
            // The turrets are expected in the order they were bought: first the basic one, then
            // the cannon.
            Assert.Equal(new[] { Turret.TurretTypes.Standard, Turret.TurretTypes.Cannon }, LastStage.Turrets.Select(t => t.TurretType));
            Assert.Contains("[Results]\nBattle outcome\nϫϫϬ\nPrimary objective\nϷ Survive every wave.\nSecondary objectives\n" +
                "Ϸ Keep at least 18 lives.\nϸ End with at least 250$.\nVictory", printed);
            Assert.True(LastStage.Player.Money > 0);
            // After "b" leaves the results, world 1's screen counts the two medals this win earned
            // out of its nine.
            Assert.Contains("Medals: 2 of 9", Play.LastScreen(printed));
        }

        [Fact]
        public void ALevelLostGivesNoMedalAndGoesOnToTheLevelSelect()
        {
            // These first five inputs reach world 1's second level, as the briefing test shows.
            // With nothing built, the waits let the enemies take every life, and the last "a"
            // leaves the results.
            string printed = Play.Game("a", "a", "down", "a", "a", "wait 3600", "wait 3600", "a");
            Assert.Equal(0, LastStage.Player.Lives);
            Assert.Contains("Defeat", printed);
            Assert.Contains("ϬϬϬ", printed);
            Assert.Contains("[Campaign]\n  World 1 >\nMedals: 0 of 9", Play.LastScreen(printed));
        }

        [Fact]
        public void TheResultsContinueToTheNextLevelOrRetry()
        {
            // Won with no turret: the enemies let through fail the lives objective.
            string[] won = Play.Lines(Play.FirstLevel, Play.ToTheEnd);
            // From the results, "a" goes on to the next level, whose briefing is world 1's second
            // level ("A longer road and faster troops."). "x" instead shows the first level's
            // briefing again.
            string printed = Play.Game(Play.Lines(won, new[] { "a" }));
            Assert.Contains("[Results]\nBattle outcome\nϫϫϬ\nPrimary objective\nϷ Survive every wave.\nSecondary objectives\n" +
                "ϸ Keep at least 18 lives.\nϷ End with at least 250$.\nVictory", printed);
            Assert.Contains("A longer road and faster troops.", Play.LastScreen(printed));
            Assert.Contains("Enemy scouts are coming down the road.", Play.LastScreen(Play.Game(Play.Lines(won, new[] { "x" }))));
        }

        [Fact]
        public void AnUpgradeIsAppliedOnTheTurret()
        {
            // This places a basic turret where TwoTurrets places its first one, waits 1080
            // updates, then presses "a" once more. The turret is expected at upgrade level 1.
            Play.Game(Play.Lines(Play.FirstLevel, new[] { "up", "left", "a", "a", "a", "wait 1080", "a" }));
            Assert.Equal(1, LastStage.Turrets[0].UpgradeLevel);
        }

        [Fact]
        public void ACarePackageIsTakenFromTheHelipad()
        {
            // World 1's second level: its helipad is three cells left and one up of the cursor, and
            // a package lands on it after 30 s; with this seed, a money package.
            Random random = GameMath.Random;
            // A fixed seed makes the package's kind repeatable. The finally block puts the shared
            // generator back even if the run throws.
            GameMath.Random = new Random(10);
            try
            {
                Play.Game("a", "a", "down", "a", "a", "left", "left", "left", "up", "wait 1900", "a");
            }
            finally
            {
                GameMath.Random = random;
            }
            // The second level starts with 350 money (see the briefing test), and nothing is
            // bought, so the money is exactly that plus one care package's worth.
            Assert.Equal(350 + GameGlobals.CarePackageMoney, LastStage.Player.Money);
            // After pickup, the helipad cell at (4, 3) must hold the value CarePackages.Count.
            Assert.Equal(CarePackages.Count, LastStage.Map.GetCarePackage(new Vector2(4, 3)));
        }

        [Fact]
        public void ALockedWorldOpensOnceEnoughMedalsAreEarned()
        {
            // With no medals, world 2 shows its 3-medal gate. Once the first level is won, "b",
            // "right" and "a" open world 2's level list.
            Assert.Contains("[Locked] This world needs 3 medals in all.", Play.LastScreen(Play.Game("a", "right", "a")));
            // One basic turret wins the first level with all three medals.
            string printed = Play.Game(Play.Lines(Play.FirstLevel, new[] { "up", "left", "a", "a", "a" }, Play.ToTheEnd, new[] { "b", "right", "a" }));
            Assert.Contains("ϫϫϫ", printed);
            Assert.Contains("[Campaign]\n> Level 1\n  Level 2\n  Level 3", Play.LastScreen(printed));
        }
    }
}
