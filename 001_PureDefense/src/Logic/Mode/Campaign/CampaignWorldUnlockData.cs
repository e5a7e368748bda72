using System.Linq;

namespace PureDefense.Logic.Mode.Campaign
{
    /// <summary>
    /// The best medals earned on each level of one world.
    /// </summary>
    class CampaignWorldUnlockData
    {
        public int[] LevelMedals { get; private set; }

        public CampaignWorldUnlockData(int levelCount)
        {
            LevelMedals = new int[levelCount];
        }

        public int UnlockedMedals
        {
            get { return LevelMedals.Sum(); }
        }
    }
}
