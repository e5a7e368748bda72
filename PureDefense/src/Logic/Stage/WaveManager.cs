using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PureDefense.Logic.Stage
{
    /// <summary>
    /// Sends a stage's waves at their times: a due wave leaves Waves and its enemies enter one by
    /// one, taking the gates in turn.
    /// </summary>
    class WaveManager
    {
        private Stage stage;
        private Queue<Enemy.EnemySpawnData> pending = new Queue<Enemy.EnemySpawnData>();
        private float lastSpawnTime = -GameGlobals.SpawnInterval;
        private int spawnCount;
        private List<WaveDefinition> waves;

        /// <summary>
        /// The waves not yet spawned, in time order as the level lists them.
        /// </summary>
        public List<WaveDefinition> Waves
        {
            get { return waves; }
        }

        /// <summary>
        /// True once every wave is out and all their enemies have entered.
        /// </summary>
        public bool AllSpawned
        {
            get { return Waves.Count == 0 && pending.Count == 0; }
        }

        public WaveManager(Stage stage, List<WaveDefinition> waves)
        {
            this.stage = stage;
            this.waves = new List<WaveDefinition>(waves);
        }

        public void Update()
        {
            // Wave times are in milliseconds, as Timer.TotalTime.
            while (Waves.Count > 0 && Waves[0].Time <= stage.Timer.TotalTime)
            {
                foreach (Enemy.EnemyBehavior behavior in Waves[0].Enemies)
                    pending.Enqueue(new Enemy.EnemySpawnData(behavior, Waves[0].IsBoss));
                Waves.RemoveAt(0);
            }

            if (pending.Count > 0 && stage.Timer.TimeSince(lastSpawnTime) >= GameGlobals.SpawnInterval)
            {
                lastSpawnTime = stage.Timer.TotalTimeSeconds;
                List<Point> gates = stage.Map.Gates;
                stage.SpawnEnemy(pending.Dequeue(), gates[spawnCount++ % gates.Count]);
            }
        }
    }
}
