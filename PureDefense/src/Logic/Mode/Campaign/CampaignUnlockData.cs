using System.Collections.Generic;

namespace PureDefense.Logic.Mode.Campaign
{
    /// <summary>
    /// The medals earned in the campaign, per world and level. It lives in memory for the session
    /// only; nothing is saved.
    /// </summary>
    class CampaignUnlockData
    {
        #region Singleton

        private static CampaignUnlockData instance;
        public static CampaignUnlockData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CampaignUnlockData();
                }
                return instance;
            }
        }
        #endregion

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
            get
            {
                int medals = 0;
                foreach (CampaignWorldUnlockData world in worlds)
                {
                    medals += world.UnlockedMedals;
                }
                return medals;
            }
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
