using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PureDefense.Logic.Stage;

namespace PureDefense.Logic.Mode.Campaign
{
    /// <summary>
    /// A level of a world: its map, waves, starting money and lives, the turrets it allows and the
    /// thresholds of its two bonus medals.
    /// </summary>
    class LevelDefinition
    {
        /// <summary>
        /// One character a map cell, in the order of MapDefinition.TileContents: empty buildable
        /// cell, road, base, helipad, water, decoration.
        /// </summary>
        private const string TileChars = ".#BH~*";

        private List<Turret.TurretTypes> turrets = new List<Turret.TurretTypes>();
        private WorldDefinition world;
        private int index;
        private int initialMoney;
        private int initialLives;
        private int livesMedalRequirement;
        private int moneyMedalRequirement;
        private string briefingText;
        private MapDefinition map;
        private List<WaveDefinition> waves;

        public WorldDefinition World
        {
            get { return world; }
        }

        public int Index
        {
            get { return index; }
        }

        public int InitialMoney
        {
            get { return initialMoney; }
        }

        public int InitialLives
        {
            get { return initialLives; }
        }

        public int LivesMedalRequirement
        {
            get { return livesMedalRequirement; }
        }

        public int MoneyMedalRequirement
        {
            get { return moneyMedalRequirement; }
        }

        public string BriefingText
        {
            get { return briefingText; }
        }

        public MapDefinition Map
        {
            get { return map; }
        }

        public List<WaveDefinition> Waves
        {
            get { return waves; }
        }

        /// <summary>
        /// Reads a Level element of the campaign data file. Turrets and wave enemies are names of
        /// the enum members, split by blanks; the map is one text row a line, one character a cell.
        /// </summary>
        public LevelDefinition(WorldDefinition world, int index, XElement data)
        {
            this.world = world;
            this.index = index;
            this.initialMoney = (int)data.Attribute("InitialMoney");
            this.initialLives = (int)data.Attribute("InitialLives");
            this.livesMedalRequirement = (int)data.Attribute("LivesMedalRequirement");
            this.moneyMedalRequirement = (int)data.Attribute("MoneyMedalRequirement");
            this.briefingText = data.Element("Briefing").Value.Trim();

            foreach (string name in Split(data.Attribute("Turrets").Value))
            {
                turrets.Add((Turret.TurretTypes)Enum.Parse(typeof(Turret.TurretTypes), name));
            }

            string[] rows = Split(data.Element("Map").Value);
            MapDefinition.TileContents[,] contents = new MapDefinition.TileContents[rows[0].Length, rows.Length];
            for (int y = 0; y < rows.Length; y++)
            {
                for (int x = 0; x < rows[y].Length; x++)
                {
                    contents[x, y] = (MapDefinition.TileContents)TileChars.IndexOf(rows[y][x]);
                }
            }
            this.map = new MapDefinition(contents);

            this.waves = new List<WaveDefinition>();
            foreach (XElement wave in data.Elements("Wave"))
            {
                List<Enemy.EnemyBehavior> enemies = new List<Enemy.EnemyBehavior>();
                foreach (string name in Split(wave.Value))
                {
                    enemies.Add((Enemy.EnemyBehavior)Enum.Parse(typeof(Enemy.EnemyBehavior), name));
                }
                // Boss is optional and false when left out.
                Waves.Add(new WaveDefinition((float)wave.Attribute("Time"), (bool?)wave.Attribute("Boss") == true, enemies));
            }
        }

        public bool IsTurretAvailable(Turret.TurretTypes type)
        {
            return turrets.Contains(type);
        }

        private static string[] Split(string text)
        {
            return text.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
