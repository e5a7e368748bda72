using Quasar.GameUtils.Logic.Mode;

namespace PureDefense.Logic.Mode.Campaign
{
    /// <summary>
    /// The engine's persistent data while playing the campaign: the world and level being played.
    /// </summary>
    class CampaignPersistentGameData : PersistentData
    {
        public WorldDefinition CurrentWorld { get; set; }
        public LevelDefinition CurrentLevel { get; set; }
    }
}
