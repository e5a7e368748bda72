using System.Collections.Generic;
using System.Xml.Linq;

namespace PureDefense.Logic.Mode.Campaign
{
    /// <summary>
    /// A world of the campaign: its levels and the medals, counted over all worlds, that open it.
    /// </summary>
    class WorldDefinition
    {
        private int index;
        private int requiredMedals;
        private List<LevelDefinition> levels;

        public int Index
        {
            get { return index; }
        }

        public int RequiredMedals
        {
            get { return requiredMedals; }
        }

        public List<LevelDefinition> Levels
        {
            get { return levels; }
        }

        /// <summary>
        /// Reads a World element of the campaign data file; its levels are indexed in file order.
        /// </summary>
        public WorldDefinition(int index, XElement data)
        {
            this.index = index;
            this.requiredMedals = (int)data.Attribute("RequiredMedals");
            this.levels = new List<LevelDefinition>();
            foreach (XElement level in data.Elements("Level"))
            {
                Levels.Add(new LevelDefinition(this, Levels.Count, level));
            }
        }
    }
}
