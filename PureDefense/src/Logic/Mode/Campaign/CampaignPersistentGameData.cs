using Quasar.GameUtils.Logic.Mode;

namespace PureDefense.Logic.Mode.Campaign
{
    /// <summary>
    /// The engine's persistent data while playing the campaign: the world and level being played.
    /// </summary>
    class CampaignPersistentGameData : PersistentData
    {
        private WorldDefinition currentWorld;
        private LevelDefinition currentLevel;

        public WorldDefinition CurrentWorld
        {
            get { return currentWorld; }
            set { currentWorld = value; }
        }

        public LevelDefinition CurrentLevel
        {
            get { return currentLevel; }
            set { currentLevel = value; }
        }
    }
}
