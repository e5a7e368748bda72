using System.Collections.Generic;

namespace PureDefense.Logic.Stage
{
    /// <summary>
    /// One wave of a level: when it comes, whether it is a boss wave and the enemies in it.
    /// </summary>
    class WaveDefinition
    {
        private float time;
        private bool isBoss;
        private List<Enemy.EnemyBehavior> enemies;

        /// <summary>
        /// Milliseconds of stage time.
        /// </summary>
        public float Time
        {
            get { return time; }
        }

        public bool IsBoss
        {
            get { return isBoss; }
        }

        public List<Enemy.EnemyBehavior> Enemies
        {
            get { return enemies; }
        }

        public WaveDefinition(float time, bool isBoss, List<Enemy.EnemyBehavior> enemies)
        {
            this.time = time;
            this.isBoss = isBoss;
            this.enemies = enemies;
        }
    }
}
