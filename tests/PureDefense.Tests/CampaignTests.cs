/*
 * Checks the campaign's rules against the shipped world definitions: medal counts, recorded bests,
 * world gates, the shape of every level, and what a CampaignGame reports when it finishes. The
 * medal and gate tests each build their own CampaignUnlockData, so their counts start at zero. The
 * game test instead uses the shared CampaignUnlockData.Instance, clears it with Play.NoMedals, and
 * checks that a loss leaves it at zero. This sharing relies on the assembly running tests one at a
 * time, as set in Play.cs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PureDefense.Logic.Mode.Campaign;
using PureDefense.Logic.Stage;
using PureDefense.Template.Controls;
using Quasar.GameUtils.Logic.Mode;
using Quasar.GUI;
using Xunit;

namespace PureDefense.Tests
{
    /// <summary>
    /// The campaign's rules: medals, unlocks, the data file and the game that runs a level.
    /// </summary>
    public class CampaignTests
    {
        // Medals of their own, untouched by the other tests' games.
        private static CampaignUnlockData NewUnlockData()
        {
            // Passing true lets Activator use a parameterless constructor that is not public, so
            // each call gives a fresh object distinct from CampaignUnlockData.Instance.
            return (CampaignUnlockData)Activator.CreateInstance(typeof(CampaignUnlockData), true);
        }

        [Fact]
        public void AWinEarnsOneMedalPlusOneARequirementMetALossNoneALevelKeepsItsBest()
        {
            LevelDefinition level = WorldDefinitionManager.GetWorld(0).Levels[0];
            int lives = level.LivesMedalRequirement, money = level.MoneyMedalRequirement;
            // A win counts one medal, plus one for each requirement reached, and reaching means at
            // least the requirement: lives - 1 misses while lives exactly counts. A loss gives 0
            // even with both requirements met.
            Assert.Equal(1, CampaignUnlockData.Medals(true, lives - 1, money - 1, level));
            Assert.Equal(2, CampaignUnlockData.Medals(true, lives, money - 1, level));
            Assert.Equal(2, CampaignUnlockData.Medals(true, lives - 1, money, level));
            Assert.Equal(3, CampaignUnlockData.Medals(true, lives, money, level));
            Assert.Equal(0, CampaignUnlockData.Medals(false, lives, money, level));

            CampaignUnlockData data = NewUnlockData();
            // Recording 2, then 1, then 0 for the same level must leave world 0 at 2, so a worse
            // later result never lowers a level's best.
            data.RecordMedals(level, 2);
            data.RecordMedals(level, 1);
            data.RecordMedals(level, 0);
            Assert.Equal(2, data.GetWorldData(0).UnlockedMedals);
        }

        [Fact]
        public void AWorldOpensWhenTheMedalsInAllWorldsReachItsRequirement()
        {
            CampaignUnlockData data = NewUnlockData();
            // The select is built over this data, so the availability checks below follow the
            // medals recorded in the loop.
            WorldSelect select = new WorldSelect(new Layout("worlds", "", null), data);
            List<WorldDefinition> worlds = WorldDefinitionManager.Worlds;
            List<LevelDefinition> levels = worlds.SelectMany(w => w.Levels).ToList();
            // One medal a level in turn, over every world, up to three each.
            for (int i = 0; i <= 3 * levels.Count; i++)
            {
                // Each pass adds exactly one medal, so TotalMedals equals i. Level i % n gets
                // score i / n + 1, so the first n steps give every level 1 and the next n raise
                // each to 2. With 9 levels, i = 10 raises level 1 from 2 to... rather from 1 to 2.
                // Each world must open exactly when i reaches its RequiredMedals.
                Assert.Equal(i, data.TotalMedals);
                foreach (WorldDefinition world in worlds)
                    Assert.Equal(i >= world.RequiredMedals, select.IsWorldAvailable(world.Index));
                // The last pass, at 3 times the level count, only checks and records nothing, so
                // the state with every level at three medals is checked too.
                if (i < 3 * levels.Count)
                    data.RecordMedals(levels[i % levels.Count], i / levels.Count + 1);
            }
        }

        [Fact]
        public void TheCampaignHasThreeWorldsOfThreeLevelsWithGatesAndWavesInOrder()
        {
            List<WorldDefinition> worlds = WorldDefinitionManager.Worlds;
            // The gates are 0, 3 and 8 medals in world order, and each world has three levels,
            // nine in all.
            Assert.Equal(new[] { 0, 3, 8 }, worlds.Select(w => w.RequiredMedals));
            Assert.All(worlds, world => Assert.Equal(3, world.Levels.Count));
            foreach (LevelDefinition level in worlds.SelectMany(w => w.Levels))
            {
                Assert.NotEmpty(new Map(level.Map).Gates);
                Assert.NotEmpty(level.Waves);
                // OrderBy is a stable sort, so this equality holds only when the waves are already
                // listed in non-decreasing Time.
                Assert.Equal(level.Waves.OrderBy(w => w.Time), level.Waves);
                // Stealthy enemies only where a radar can reveal them.
                Assert.True(level.IsTurretAvailable(Turret.TurretTypes.Radar) || !level.Waves.Any(w => w.Enemies.Contains(Enemy.EnemyBehavior.Fast)));
            }
        }

        [Fact]
        public void TheGameReportsOnceWithDataAtTheEndNullWhenLeft()
        {
            // A lost level: it earns no medal, so the shared record stays empty.
            Play.NoMedals();
            // The level is one wave of a Fast enemy at time 0, built by StageTests.Level for world
            // 0.
            LevelDefinition level = StageTests.Level("<Wave Time='0'>Fast</Wave>", 1, world: WorldDefinitionManager.GetWorld(0));
            List<GameData> reports = new List<GameData>();
            CampaignGame game = new CampaignGame(level);
            game.OnStageFinished += reports.Add;
            StageTests.Run(game.Update, 0);
            ((Stage)game.Stage).MessageAccepted();
            // After the briefing message is accepted, ten more runs of updates let the lost stage
            // end.
            StageTests.Run(game.Update, 10);
            game.FinishStage();
            // Exactly one non-null report must exist even though FinishStage is also called
            // explicitly after the stage ended.
            Assert.NotNull(Assert.Single(reports));
            Assert.Equal(0, CampaignUnlockData.Instance.TotalMedals);

            // A game finished without being played reports null. A second FinishStage adds
            // nothing, so the report count goes from 1 to 2 only.
            CampaignGame left = new CampaignGame(level);
            left.OnStageFinished += reports.Add;
            left.FinishStage();
            left.FinishStage();
            Assert.Equal(2, reports.Count);
            Assert.Null(reports[1]);
        }
    }
}
