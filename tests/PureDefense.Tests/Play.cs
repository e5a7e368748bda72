using System;
using System.IO;
using System.Linq;
using PureDefense.Logic.Mode.Campaign;
using Quasar.GameUtils.Logic.Mode;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PureDefense.Tests
{
    /// <summary>
    /// Runs the game from its start on the given input lines, as a player types them, and gives
    /// back everything it printed.
    /// </summary>
    static class Play
    {
        public static string Game(params string[] lines)
        {
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter printed = new StringWriter();
            // A new process starts with no game and no campaign data.
            GameManager.CurrentGame = null;
            GameManager.PersistentData = null;
            NoMedals();
            try
            {
                Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
                Console.SetOut(printed);
                using (PureDefenseGame game = new PureDefenseGame())
                {
                    game.Run();
                }
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            return printed.ToString().Replace("\r", "");
        }

        /// <summary>
        /// Empty campaign data, as a new process has it: every world's medals cleared.
        /// </summary>
        public static void NoMedals()
        {
            foreach (WorldDefinition world in WorldDefinitionManager.Worlds)
                Array.Clear(CampaignUnlockData.Instance.GetWorldData(world.Index).LevelMedals);
        }

        /// <summary>
        /// The last screen printed.
        /// </summary>
        public static string LastScreen(string printed)
        {
            return printed.Substring(printed.LastIndexOf("----"));
        }

        // From the main menu to world 1's first level's briefing, and the briefing accepted.
        public static readonly string[] FirstLevel = { "a", "a", "a", "a" };
        // On the first level, from the cursor's start: a basic turret above and left of it, then a
        // cannon two cells right and two down from there, both beside the road.
        public static readonly string[] TwoTurrets = { "up", "left", "a", "a", "a", "right", "right", "down", "down", "a", "right", "a", "a" };
        // Long enough for every wave of world 1's first two levels to come and go.
        public static readonly string[] ToTheEnd = { "wait 3600", "wait 3600" };

        public static string[] Lines(params string[][] parts)
        {
            return parts.SelectMany(part => part).ToArray();
        }
    }
}
