/*
 * Loads the campaign's worlds lazily: the first read of Worlds parses Content/Campaign.xml under
 * the application's base directory and builds each World element, in file order, into a
 * WorldDefinition indexed by its position; later reads and GetWorld return that same cached list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace PureDefense.Logic.Mode.Campaign
{
    /// <summary>
    /// The campaign's worlds, read from Content/Campaign.xml the first time they are asked for.
    /// </summary>
    static class WorldDefinitionManager
    {
        private static List<WorldDefinition> worlds;

        public static List<WorldDefinition> Worlds
        {
            get
            {
                if (worlds == null)
                {
                    worlds = new List<WorldDefinition>();
                    XDocument document = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Content", "Campaign.xml"));
                    foreach (XElement world in document.Root.Elements("World"))
                    {
                        // worlds.Count, taken before the Add, is the new world's index, so the
                        // first world gets 0.
                        worlds.Add(new WorldDefinition(worlds.Count, world));
                    }
                }
                return worlds;
            }
        }

        public static WorldDefinition GetWorld(int index)
        {
            return Worlds[index];
        }
    }
}
