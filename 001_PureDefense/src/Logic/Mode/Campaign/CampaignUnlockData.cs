using System.Collections.Generic;
using System.Linq;

namespace PureDefense.Logic.Mode.Campaign
{
    /// <summary>
    /// The medals earned in the campaign, per world and level. It lives in memory for the session
    /// only; nothing is saved.
    /// </summary>
    class CampaignUnlockData
    {
        public static readonly CampaignUnlockData Instance = new CampaignUnlockData();

        private List<CampaignWorldUnlockData> worlds = new List<CampaignWorldUnlockData>();

        private CampaignUnlockData()
        {
            foreach (WorldDefinition world in WorldDefinitionManager.Worlds)
            {
                worlds.Add(new CampaignWorldUnlockData(world.Levels.Count));
            }
        }

        public CampaignWorldUnlockData GetWorldData(int index)
        {
            return worlds[index];
        }

        /// <summary>
        /// Medals over every world: this is what opens a world.
        /// </summary>
        public int TotalMedals
        {
            get { return worlds.Sum(w => w.UnlockedMedals); }
        }

        /// <summary>
        /// A level keeps its best result, so a worse replay takes nothing away.
        /// </summary>
        public void RecordMedals(LevelDefinition level, int medals)
        {
            int[] levelMedals = worlds[level.World.Index].LevelMedals;
            if (medals > levelMedals[level.Index])
            {
                levelMedals[level.Index] = medals;
            }
        }

        /// <summary>
        /// The rule StageResultsItem shows: a win gives 1, plus 1 for each threshold met (>=); a
        /// loss gives none.
        /// </summary>
        public static int Medals(bool won, int lives, int money, LevelDefinition level)
        {
            if (!won)
            {
                return 0;
            }
            int medals = 1;
            if (lives >= level.LivesMedalRequirement)
                medals += 1;
            if (money >= level.MoneyMedalRequirement)
                medals += 1;
            return medals;
        }
    }
}
