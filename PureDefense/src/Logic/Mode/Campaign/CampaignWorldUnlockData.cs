/*
 * Keeps one best medal count per level of a world, zero until recorded;
 * CampaignUnlockData.RecordMedals writes straight into the array that LevelMedals returns.
 */
namespace PureDefense.Logic.Mode.Campaign
{
    /// <summary>
    /// The best medals earned on each level of one world.
    /// </summary>
    class CampaignWorldUnlockData
    {
        private int[] levelMedals;

        public int[] LevelMedals
        {
            get { return levelMedals; }
        }

        public CampaignWorldUnlockData(int levelCount)
        {
            this.levelMedals = new int[levelCount];
        }

        public int UnlockedMedals
        {
            get
            {
                // Recounted on every read: levels with 3, 1 and 0 medals give 4.
                int medals = 0;
                foreach (int levelMedal in LevelMedals)
                {
                    medals += levelMedal;
                }
                return medals;
            }
        }
    }
}
