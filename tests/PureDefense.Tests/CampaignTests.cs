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
            return (CampaignUnlockData)Activator.CreateInstance(typeof(CampaignUnlockData), true);
        }

        [Fact]
        public void AWinEarnsOneMedalPlusOneARequirementMetALossNoneALevelKeepsItsBest()
        {
            LevelDefinition level = WorldDefinitionManager.GetWorld(0).Levels[0];
            int lives = level.LivesMedalRequirement, money = level.MoneyMedalRequirement;
            Assert.Equal(1, CampaignUnlockData.Medals(true, lives - 1, money - 1, level));
            Assert.Equal(2, CampaignUnlockData.Medals(true, lives, money - 1, level));
            Assert.Equal(2, CampaignUnlockData.Medals(true, lives - 1, money, level));
            Assert.Equal(3, CampaignUnlockData.Medals(true, lives, money, level));
            Assert.Equal(0, CampaignUnlockData.Medals(false, lives, money, level));

            CampaignUnlockData data = NewUnlockData();
            data.RecordMedals(level, 2);
            data.RecordMedals(level, 1);
            data.RecordMedals(level, 0);
            Assert.Equal(2, data.GetWorldData(0).UnlockedMedals);
        }

        [Fact]
        public void AWorldOpensWhenTheMedalsInAllWorldsReachItsRequirement()
        {
            CampaignUnlockData data = NewUnlockData();
            WorldSelect select = new WorldSelect(new Layout("worlds", "", null), data);
            List<WorldDefinition> worlds = WorldDefinitionManager.Worlds;
            List<LevelDefinition> levels = worlds.SelectMany(w => w.Levels).ToList();
            // One medal a level in turn, over every world, up to three each.
            for (int i = 0; i <= 3 * levels.Count; i++)
            {
                Assert.Equal(i, data.TotalMedals);
                foreach (WorldDefinition world in worlds)
                    Assert.Equal(i >= world.RequiredMedals, select.IsWorldAvailable(world.Index));
                if (i < 3 * levels.Count)
                    data.RecordMedals(levels[i % levels.Count], i / levels.Count + 1);
            }
        }

        [Fact]
        public void EveryLevelHasGatesWithARoadToABaseAndWavesInOrder()
        {
            List<WorldDefinition> worlds = WorldDefinitionManager.Worlds;
            Assert.True(worlds.Count >= 3);
            Assert.Equal(0, worlds[0].RequiredMedals);
            foreach (LevelDefinition level in worlds.SelectMany(w => w.Levels))
            {
                Map map = new Map(level.Map);
                Assert.NotEmpty(map.Gates);
                Assert.All(map.Gates, gate => Assert.True(map.Distance(gate) > 0));
                Assert.NotEmpty(level.Waves);
                Assert.Equal(level.Waves.OrderBy(w => w.Time), level.Waves);
            }
        }

        [Fact]
        public void TheGameReportsOnceWithDataAtTheEndNullWhenLeft()
        {
            // A lost level: it earns no medal, so the shared record stays as it is.
            LevelDefinition level = StageTests.Level("<Wave Time='0'>Fast</Wave>", 1, world: WorldDefinitionManager.GetWorld(0));
            List<GameData> reports = new List<GameData>();
            CampaignGame game = new CampaignGame(level);
            game.OnStageFinished += reports.Add;
            int medals = CampaignUnlockData.Instance.TotalMedals;
            StageTests.Run(game.Update, 0);
            ((Stage)game.Stage).MessageAccepted();
            StageTests.Run(game.Update, 10);
            game.FinishStage();
            Assert.NotNull(Assert.Single(reports));
            Assert.Equal(medals, CampaignUnlockData.Instance.TotalMedals);

            CampaignGame left = new CampaignGame(level);
            left.OnStageFinished += reports.Add;
            left.FinishStage();
            left.FinishStage();
            Assert.Equal(2, reports.Count);
            Assert.Null(reports[1]);
        }
    }
}
