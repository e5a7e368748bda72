/*
 * Tests the stage's rules by building levels from inline XML and driving them frame by frame.
 * Level makes the definition, and Playing builds a stage and accepts its briefing so that play has
 * begun. Run advances the shared Quasar timer and the stage together, and slips button presses
 * into the player-one gamepad for the first frame only. Spawn and Build place enemies and turrets
 * straight onto the stage, without waves or the purchase menu. Tests that change static state (the
 * camera mode, GameMath.Random) restore it in finally blocks so that later tests see the defaults.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PureDefense.Items.Game;
using PureDefense.Logic;
using PureDefense.Logic.Mode.Campaign;
using PureDefense.Logic.Stage;
using Quasar.Global;
using Quasar.Input;
using Xunit;
using static PureDefense.Logic.Stage.Enemy;
using static PureDefense.Logic.Stage.Enemy.EnemyBehavior;
using static PureDefense.Logic.Stage.Turret;
using static PureDefense.Logic.Stage.Turret.TurretTypes;

namespace PureDefense.Tests
{
    /// <summary>
    /// The stage's rules: roads, turrets, hits, waves, states, the end and the care packages.
    /// </summary>
    public class StageTests
    {
        // A road from the gate (0,1) to the base (8,1); the cursor starts on the helipad (4,2).
        private const string Field = ".........\n########B\n....H....\n.........\n.........";
        // A wave that never comes keeps the stage playing.
        private const string Far = "<Wave Time='99999999'>Standard</Wave>";

        /// <summary>
        /// Every level starts with 1000 money and the given lives, and lists only Standard turrets.
        /// The waves string is spliced in after the map, so it must be zero or more Wave elements.
        /// </summary>
        internal static LevelDefinition Level(string waves, int lives = 20, string map = Field, WorldDefinition world = null)
        {
            return new LevelDefinition(world, 0, XElement.Parse("<Level InitialMoney='1000' InitialLives='" + lives +
                "' LivesMedalRequirement='1' MoneyMedalRequirement='1' Turrets='Standard'><Briefing>-</Briefing><Map>" +
                map + "</Map>" + waves + "</Level>"));
        }

        // Frames of 1/60 s as the engine runs them, the buttons pressed in the first.
        internal static void Run(Action update, float seconds, params Buttons[] buttons)
        {
            // Reads the private Pressed set of the player-one gamepad through reflection, so that
            // a test can inject presses without real input.
            HashSet<Buttons> pad = (HashSet<Buttons>)typeof(Gamepad).GetField("Pressed", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(Gamepad.Instance(PlayerIndex.One));
            pad.UnionWith(buttons);
            // Runs Round(seconds × 60) frames, and at least one: 0 runs a single frame, 1.05 runs
            // 63 and 0.9 runs 54.
            for (int i = 0; i < Math.Max(1, Math.Round(seconds * 60)); i++)
            {
                // The timer moves before the update, so each update sees a frame's worth of
                // elapsed time.
                Quasar.Timer.DefaultTimer.Update(1f / 60f);
                update();
                // Clearing the set after each frame makes a press last exactly one frame rather
                // than being held.
                pad.Clear();
            }
        }

        private static void Run(Stage stage, float seconds, params Buttons[] buttons)
        {
            Run(stage.Update, seconds, buttons);
        }

        /// <summary>
        /// The first update brings up the briefing, and accepting it starts play. The default Far
        /// wave keeps the stage from ever counting as won.
        /// </summary>
        private static Stage Playing(string waves = Far, int lives = 20, string map = Field)
        {
            Stage stage = new Stage(Level(waves, lives, map));
            stage.Update();
            stage.MessageAccepted();
            return stage;
        }

        // An enemy at the cell, held there by an EMP unless it walks.
        private static Enemy Spawn(Stage stage, EnemyBehavior behavior, int x, int y, bool walks = false)
        {
            // The new enemy is taken from the end of the list, so nothing else may spawn between
            // these two lines.
            stage.SpawnEnemy(new EnemySpawnData(behavior, false), new Point(x, y));
            Enemy enemy = stage.Enemies[stage.Enemies.Count - 1];
            if (!walks)
                enemy.ApplyEMP();
            return enemy;
        }

        private static Turret Build(Stage stage, TurretTypes type, int x, int y)
        {
            // Registering the turret on both the stage's list and the map is what makes it shoot
            // and also occupy its cell.
            Turret turret = new Turret(stage, type, new Vector2(x, y));
            stage.Turrets.Add(turret);
            stage.Map.SetTurret(new Vector2(x, y), turret);
            return turret;
        }

        // Takes a package of the kind from the helipad under the cursor and fires it there.
        private static void Fire(Stage stage, CarePackages kind)
        {
            // Each Run with 0 seconds is one frame. The first A takes the package and enters
            // aiming mode, and the second fires it at the cursor's cell.
            stage.Map.SetCarePackage(stage.Player.CurrentCell, kind);
            Run(stage, 0, Buttons.A);
            Assert.Equal(Player.PlayerStates.ActivateCarePackageMode, stage.Player.State);
            Run(stage, 0, Buttons.A);
        }

        [Fact]
        public void WalkersTakeTheShortestRoadToTheNearestBaseAndFliersFlyStraight()
        {
            // From the gate (9,3): the base (2,3) 9 steps by the lower road, 11 by the upper; the base (1,1) 10.
            Stage stage = Playing("<Wave Time='0'>Standard FlyingLight</Wave>" + Far, 20,
                "..........\n.B#######.\n...#....#.\n..B#....##\n...######.\n..........");
            // One frame at time 0 lets the first wave start, with the walker as Enemies[0].
            Run(stage, 0);
            Enemy walker = stage.Enemies[0];
            // Distances are 10 world units per cell, so 90 is the 9 steps of the lower road,
            // compared to zero decimals.
            Assert.Equal(90, walker.DistanceToBase, 0);
            Run(stage, 1.05f);
            // After 1.05 s the second enemy, the flier, is out as Enemies[1].
            Enemy flier = stage.Enemies[1];
            // At most 1200 frames (20 s) pass while the walker lives. Y ≥ 30 keeps it off rows 1
            // and 2, and the flier stays on row 3.
            for (int i = 0; i < 1200 && walker.IsAlive; i++)
            {
                Run(stage, 0);
                Assert.True(walker.Position.Y >= 30);
                Assert.True(!flier.IsAlive || flier.Position.Y == 30);
            }
            Assert.Equal(new Vector2(20, 30), walker.Position);
            Assert.Equal(new Vector2(20, 30), flier.Position);
            // Both enemies reached the base (2,3) at (20,30), costing one life each: 20 becomes
            // 18.
            Assert.Equal(18, stage.Player.Lives);
        }

        [Fact]
        public void TurretsAreBuiltOnlyOnEmptyBuildableCellsThePlayerCanAfford()
        {
            Stage stage = Playing();
            Player player = stage.Player;
            // The handler stands in for the purchase screen and answers Cannon as the choice.
            player.OnHideTurretPurchaseScreen += () => Cannon;
            // The cursor moves from the helipad (4,2) to the buildable (4,3), and A opens the
            // purchase menu.
            Run(stage, 0, Buttons.DPadDown, Buttons.A);
            Assert.Equal(Player.PlayerStates.PurchaseMenu, player.State);
            Run(stage, 0, Buttons.A);
            Run(stage, 0, Buttons.A);
            // After the two further presses, the cannon stands at (4,3) and its price has been
            // paid once.
            Assert.Equal(Cannon, stage.Map.GetTurret(new Vector2(4, 3)).TurretType);
            Assert.Equal(1000 - GameGlobals.TurretPrice(Cannon), player.Money);

            Func<int, int, bool> can = (x, y) => player.CanPlaceTurret(new Vector2(x, y), Artillery);
            Assert.True(can(5, 3));
            // On the road, on the helipad, on the turret, short of money.
            Assert.False(can(3, 1) || can(4, 2) || can(4, 3));
            player.Money = GameGlobals.TurretPrice(Artillery) - 1;
            Assert.False(can(5, 3));
        }

        [Fact]
        public void AHitWoundsAndOnlyTheKillingHitPays()
        {
            Stage stage = Playing();
            Enemy enemy = Spawn(stage, EnemyBehavior.Standard, 3, 1);
            int money = stage.Player.Money + GameGlobals.EnemyReward(EnemyBehavior.Standard);
            // A wound returns Hit, a lethal one Kill, and a hit on the dead Ignored. The money
            // rises by a single reward, so only the Kill pays.
            Assert.Equal(DamageResult.Hit, enemy.Hit(10));
            Assert.Equal(DamageResult.Kill, enemy.Hit(1000));
            Assert.False(enemy.IsAlive);
            Assert.Equal(DamageResult.Ignored, enemy.Hit(1000));
            Assert.Equal(money, stage.Player.Money);
        }

        [Fact]
        public void AntiAirShootsOnlyFliersAndTheOthersOnlyWalkers()
        {
            Stage stage = Playing();
            // Both enemies share the road cell (2,1), with a turret on each side of it, so either
            // enemy is in reach of either turret.
            Enemy walker = Spawn(stage, Hard, 2, 1);
            Enemy flier = Spawn(stage, FlyingHeavy, 2, 1);
            Turret antiAir = Build(stage, AntiAir, 2, 2);
            Turret cannon = Build(stage, Cannon, 2, 0);
            int airShots = 0, groundShots = 0;
            antiAir.OnShoot += t => airShots++;
            cannon.OnShoot += t => groundShots++;
            Run(stage, 1.6f);
            Assert.True(airShots > 0 && groundShots > 0);
            // Each life equals its maximum less that turret's shots times its damage, which holds
            // only if every shot struck its own kind.
            Assert.Equal(flier.MaxLife - airShots * GameGlobals.TurretDamage(AntiAir), flier.Life);
            Assert.Equal(walker.MaxLife - groundShots * GameGlobals.TurretDamage(Cannon), walker.Life);
            Assert.Equal(flier.Position, antiAir.LastEnemyShotPos);
        }

        [Fact]
        public void FreezeSlowsTheEnemiesInItsRangeOnly()
        {
            Stage stage = Playing();
            Enemy near = Spawn(stage, EnemyBehavior.Standard, 2, 1, true);
            Enemy far = Spawn(stage, EnemyBehavior.Standard, 6, 1, true);
            Build(stage, Freeze, 3, 2);
            // 1.05 s gives the freeze turret time to act before the speeds are measured.
            Run(stage, 1.05f);
            Assert.True(near.IsFrozen);
            float nearX = near.Position.X, farX = far.Position.X;
            Run(stage, 0.5f);
            // Speed is per second, so half a second moves a free enemy by speed × 0.5, and a
            // frozen one by that step × FreezeSlowdown.
            float step = GameGlobals.EnemySpeed(EnemyBehavior.Standard) * 0.5f;
            Assert.Equal(step * GameGlobals.FreezeSlowdown, near.Position.X - nearX, 0);
            Assert.Equal(step, far.Position.X - farX, 0);
        }

        [Fact]
        public void AStealthyEnemyIsShotOnlyOnceARadarInRangeRevealsIt()
        {
            Stage stage = Playing();
            Enemy enemy = Spawn(stage, Fast, 2, 1);
            Build(stage, TurretTypes.Standard, 2, 2);
            // This radar at (8,4) is too far from (2,1) to reveal the enemy, so the adjacent
            // turret never fires.
            Build(stage, Radar, 8, 4);
            Run(stage, 1);
            Assert.False(enemy.IsVisible);
            Assert.Equal(enemy.MaxLife, enemy.Life);
            // A radar beside the enemy reveals it, and the same adjacent turret then wounds it.
            Build(stage, Radar, 2, 0);
            Run(stage, 1);
            Assert.True(enemy.IsVisible);
            Assert.True(enemy.Life < enemy.MaxLife);
        }

        [Fact]
        public void SolarPlantGathersUpToItsCapacityCollectedAsMoney()
        {
            Stage stage = Playing();
            Turret plant = Build(stage, Energy, 4, 3);
            // One long update fills the plant only up to its capacity.
            plant.Update(60);
            Assert.Equal(GameGlobals.SolarPlantCapacity, plant.GatherableResources);
            // The cursor moves onto the plant at (4,3), and A collects the whole capacity as
            // integer money, leaving less than one unit behind.
            Run(stage, 0, Buttons.DPadDown, Buttons.A);
            Assert.Equal(1000 + (int)GameGlobals.SolarPlantCapacity, stage.Player.Money);
            Assert.True(plant.GatherableResources < 1);
        }

        [Fact]
        public void KillsMakeAnUpgradeAvailableAndThePlayerAppliesIt()
        {
            Stage stage = Playing();
            Turret cannon = Build(stage, Cannon, 4, 3);
            int available = 0, upgraded = 0;
            cannon.OnUpgradeAvailable += t => available++;
            cannon.OnUpgrade += t => upgraded++;
            // One held enemy for each experience point the first upgrade needs, all within the
            // cannon's reach two cells away.
            for (int i = 0; i < GameGlobals.UpgradeExperience(0); i++)
                Spawn(stage, EnemyBehavior.Standard, 4, 1);
            // After 3.2 s the kills are not yet enough; after 4.8 s in all they are, and the event
            // has fired once.
            Run(stage, 3.2f);
            Assert.False(cannon.CanApplyUpgrades);
            Run(stage, 1.6f);
            Assert.True(cannon.CanApplyUpgrades);
            Assert.Equal(1, available);
            // A on the turret's cell applies the pending upgrade, which raises the level and range
            // and uses up the availability.
            Run(stage, 0, Buttons.DPadDown, Buttons.A);
            Assert.Equal(1, cannon.UpgradeLevel);
            Assert.Equal(1, upgraded);
            Assert.True(cannon.Range > GameGlobals.GetTurretDefaultRange(Cannon));
            Assert.False(cannon.CanApplyUpgrades);
        }

        [Fact]
        public void TheStageCameraFollowsTheCursorOrOverviewsTheMapAsTheConfigSays()
        {
            // The program's config as it starts, then each mode in turn, Overview restored.
            Play.Game();
            Stage stage = Playing();
            GameCamera camera = new GameCamera(stage);
            // The camera is updated before each projection, so the result reflects the latest
            // cursor.
            Func<Vector3, Vector2> screen = at => { camera.Update(); return GameCamera.WorldToScreen(camera, at); };
            // The cursor's world point is its cell × 10 on X and Z, at height 0.
            Func<Vector3> cursor = () => new Vector3(stage.Player.CurrentCell.X * 10, 0, stage.Player.CurrentCell.Y * 10);
            PureDefenseGame.GameConfig.CameraMode = GameCamera.CameraModes.Follow;
            try
            {
                // In Follow mode the cursor projects to within 0.01 of (0,0), before and after the
                // cursor moves.
                Assert.True(screen(cursor()).Length() < 0.01f);
                Run(stage, 0, Buttons.DPadRight);
                Assert.True(screen(cursor()).Length() < 0.01f);
            }
            finally
            {
                // Restoring Overview keeps other tests on the default mode, even if an assert
                // above fails.
                PureDefenseGame.GameConfig.CameraMode = GameCamera.CameraModes.Overview;
            }
            Vector2 corner = screen(Vector3.Zero);
            Run(stage, 0, Buttons.DPadDown);
            // In Overview mode the map's corner stays put on screen when the cursor moves.
            Assert.Equal(corner, screen(Vector3.Zero));
        }

        [Fact]
        public void WavesComeAtTheirTimeAndABossWaveBringsBosses()
        {
            // Wave times are in milliseconds: the waves come at 1 s and 3 s, with Far still
            // waiting.
            Stage stage = Playing("<Wave Time='1000'>Standard</Wave><Wave Time='3000' Boss='true'>Hard</Wave>" + Far);
            Run(stage, 0.9f);
            // Three waves are queued, Far included. A wave leaves the queue as it comes out, and
            // its enemies appear with it.
            Assert.Equal(3, stage.WaveManager.Waves.Count);
            Assert.Empty(stage.Enemies);
            Run(stage, 0.2f);
            Assert.Equal(2, stage.WaveManager.Waves.Count);
            Assert.False(Assert.Single(stage.Enemies).IsBoss);
            Run(stage, 2);
            Assert.Single(stage.WaveManager.Waves);
            // The boss wave's Hard enemy is marked boss and has more than a Hard enemy's base
            // life.
            Assert.True(stage.Enemies[1].IsBoss);
            Assert.True(stage.Enemies[1].MaxLife > GameGlobals.EnemyLife(Hard));
        }

        [Fact]
        public void BriefingFirstPauseReturnsToTheStateBeforeAndTheClockStopsOutOfPlay()
        {
            // Built without Playing, so the briefing is still pending.
            Stage stage = new Stage(Level(Far));
            int briefings = 0;
            stage.OnShowBriefing += () => briefings++;
            // Sixty frames raise the briefing event just once, and the clock stays at 0 while it
            // is shown.
            Run(stage, 1);
            Assert.Equal(StageState.ShowingMessage, stage.StageState);
            Assert.Equal(1, briefings);
            stage.Pause();
            Assert.True(stage.IsPaused);
            // Resume returns to the state held before the pause, here the message.
            stage.Resume();
            Assert.Equal(StageState.ShowingMessage, stage.StageState);
            Assert.Equal(0, stage.Timer.TotalTime);

            stage.MessageAccepted();
            Run(stage, 1);
            Assert.True(stage.IsInPlayableState);
            float time = stage.Timer.TotalTime;
            Assert.True(time > 0);
            // A second pause does not stack: the clock stays frozen for the second, and one Resume
            // gets back to Playing.
            stage.Pause();
            stage.Pause();
            Run(stage, 1);
            Assert.Equal(time, stage.Timer.TotalTime);
            stage.Resume();
            Assert.Equal(StageState.Playing, stage.StageState);
        }

        [Fact]
        public void WonWhenEveryWaveIsOutAndNoEnemyLeftLostWithTheLastLife()
        {
            // The second wave comes at 1 s, so the stage cannot be won before then.
            Stage stage = Playing("<Wave Time='0'>Standard</Wave><Wave Time='1000'>Standard</Wave>");
            List<Stage> finished = new List<Stage>();
            stage.OnGameFinished += finished.Add;
            Run(stage, 0.1f);
            stage.Enemies[0].Hit(1000);
            // At 0.6 s the only enemy is dead, but a wave is still due, so play goes on.
            Run(stage, 0.5f);
            Assert.True(stage.IsInPlayableState);
            Run(stage, 0.5f);
            // At 1.1 s the second wave is out. Killing its enemy leaves no wave and no enemy, and
            // after EndingTime the stage finishes as won.
            stage.Enemies.Find(e => e.IsAlive).Hit(1000);
            Run(stage, GameGlobals.EndingTime + 1);
            Assert.Equal(StageState.Finished, stage.StageState);
            // The finish event fired once and carried the stage itself.
            Assert.Same(stage, Assert.Single(finished));
            Assert.True(stage.WonLevel);

            // Lost as the last life goes, with waves still to come.
            stage = Playing("<Wave Time='0'>Fast</Wave>" + Far, 1);
            stage.OnGameFinished += finished.Add;
            Run(stage, 10);
            Assert.Equal(2, finished.Count);
            Assert.False(stage.WonLevel);
        }

        [Fact]
        public void MoneySpyPlaneAndRandomPackagesActWhenTaken()
        {
            Stage stage = Playing();
            Vector2 helipad = stage.Player.CurrentCell;
            Enemy hidden = Spawn(stage, Fast, 2, 1);
            stage.Map.SetCarePackage(helipad, CarePackages.Money);
            Run(stage, 0, Buttons.A);
            Assert.Equal(1000 + GameGlobals.CarePackageMoney, stage.Player.Money);
            // Once a package is taken, the cell reads CarePackages.Count.
            Assert.Equal(CarePackages.Count, stage.Map.GetCarePackage(helipad));
            // A Fast enemy stays hidden until the spy plane is taken.
            Assert.False(hidden.IsVisible);
            stage.Map.SetCarePackage(helipad, CarePackages.SpyPlane);
            Run(stage, 0, Buttons.A);
            Assert.True(stage.IsSpyPlaneActive);
            Assert.True(hidden.IsVisible);

            // Random gives a kind that acts at once, never one aimed on the map: both, over a seeded run.
            Random random = GameMath.Random;
            // A fixed seed makes the eight Random draws repeatable. The previous generator is put
            // back in finally.
            GameMath.Random = new Random(1);
            HashSet<CarePackages> kinds = new HashSet<CarePackages>();
            try
            {
                for (int i = 0; i < 8; i++)
                {
                    stage.Map.SetCarePackage(helipad, CarePackages.Random);
                    Run(stage, 0, Buttons.A);
                    // Each random draw leaves the player in Playing, never in aiming mode, and
                    // CarePackageType records the kind it gave.
                    Assert.Equal(Player.PlayerStates.Playing, stage.Player.State);
                    kinds.Add(stage.Player.CarePackageType);
                }
            }
            finally
            {
                GameMath.Random = random;
            }
            Assert.Equal(new HashSet<CarePackages> { CarePackages.Money, CarePackages.SpyPlane }, kinds);
        }

        [Fact]
        public void AnAirStrikeHitsTheCursorsRowAndColumn()
        {
            Stage stage = Playing();
            // The strike fires at the helipad (4,2). The enemy at (4,1) shares its column, the one
            // at (0,2) its row, and the one at (6,1) neither.
            Enemy column = Spawn(stage, Hard, 4, 1);
            Enemy row = Spawn(stage, FlyingHeavy, 0, 2);
            Enemy other = Spawn(stage, Hard, 6, 1);
            Fire(stage, CarePackages.AirStrike);
            // Each enemy in line loses exactly AirStrikeDamage once.
            Assert.Equal(column.MaxLife - GameGlobals.AirStrikeDamage, column.Life);
            Assert.Equal(row.MaxLife - GameGlobals.AirStrikeDamage, row.Life);
            Assert.Equal(other.MaxLife, other.Life);
        }

        [Fact]
        public void BombardmentShellsItsRangeAndHaltsAllEmpStopsThoseInItsRange()
        {
            Stage stage = Playing();
            Enemy near = Spawn(stage, Hard, 6, 1, true);
            Enemy far = Spawn(stage, Hard, 1, 1, true);
            Fire(stage, CarePackages.Bombardment);
            // The far walker at (1,1) neither moves nor is hurt, while the near one at (6,1) is
            // shelled.
            Vector2 at = far.Position;
            Run(stage, 1);
            Assert.Equal(at, far.Position);
            Assert.Equal(far.MaxLife, far.Life);
            Assert.True(near.Life < near.MaxLife);

            stage = Playing();
            near = Spawn(stage, Hard, 5, 1, true);
            far = Spawn(stage, Hard, 6, 1, true);
            // The EMP reaches (5,1) but not (6,1), and it holds the enemy it affects where it
            // stands.
            Fire(stage, CarePackages.EMP);
            at = near.Position;
            Run(stage, 1);
            Assert.True(near.IsAffectedByEMP);
            Assert.Equal(at, near.Position);
            Assert.False(far.IsAffectedByEMP);
        }

        [Fact]
        public void AnExperiencePackageTrainsTheTurretsWithinItsRange()
        {
            Stage stage = Playing();
            Turret near = Build(stage, TurretTypes.Standard, 4, 3);
            Turret far = Build(stage, TurretTypes.Standard, 5, 3);
            Fire(stage, CarePackages.Experience);
            // Fired at (4,2), the package trains the turret at (4,3) beside it but not the one at
            // (5,3), diagonally off.
            Assert.True(near.CanApplyUpgrades);
            Assert.False(far.CanApplyUpgrades);
        }
    }
}
