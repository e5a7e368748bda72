using System.Collections.Generic;

namespace PureDefense.Logic.Stage
{
    /// <summary>
    /// One wave of a level: when it comes, whether it is a boss wave and the enemies in it.
    /// </summary>
    class WaveDefinition
    {
        // Milliseconds of stage time.
        public float Time { get; private set; }
        public bool IsBoss { get; private set; }
        public List<Enemy.EnemyBehavior> Enemies { get; private set; }

        public WaveDefinition(float time, bool isBoss, List<Enemy.EnemyBehavior> enemies)
        {
            this.Time = time;
            this.IsBoss = isBoss;
            this.Enemies = enemies;
        }
    }
}
