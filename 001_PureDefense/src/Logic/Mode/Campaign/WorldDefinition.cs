using System.Collections.Generic;
using System.Xml.Linq;

namespace PureDefense.Logic.Mode.Campaign
{
    /// <summary>
    /// A world of the campaign: its levels and the medals, counted over all worlds, that open it.
    /// </summary>
    class WorldDefinition
    {
        public int Index { get; private set; }
        public int RequiredMedals { get; private set; }
        public List<LevelDefinition> Levels { get; private set; }

        /// <summary>
        /// Reads a World element of the campaign data file; its levels are indexed in file order.
        /// </summary>
        public WorldDefinition(int index, XElement data)
        {
            Index = index;
            RequiredMedals = (int)data.Attribute("RequiredMedals");
            Levels = new List<LevelDefinition>();
            foreach (XElement level in data.Elements("Level"))
            {
                Levels.Add(new LevelDefinition(this, Levels.Count, level));
            }
        }
    }
}
