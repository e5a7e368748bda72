using System;
using Microsoft.Xna.Framework;

namespace PureDefense.Logic.Stage
{
    /// <summary>
    /// One enemy unit: enters at a gate and walks the road to the nearest base by the shortest way,
    /// or flies straight to it. Reaching the base costs the player a life; a kill pays money.
    /// Positions are in world units (a cell is 10).
    /// </summary>
    class Enemy
    {
        public enum EnemyBehavior { Standard, Fast, Hard, FlyingLight, FlyingHeavy }

        /// <summary>
        /// What an enemy was spawned as: its kind and whether it came in a boss wave.
        /// </summary>
        public class EnemySpawnData
        {
            public readonly EnemyBehavior Behavior;
            public readonly bool IsBoss;

            public EnemySpawnData(EnemyBehavior behavior, bool isBoss)
            {
                this.Behavior = behavior;
                this.IsBoss = isBoss;
            }
        }

        /// <summary>
        /// The road cell walked to next and its world position; for fliers, the base's.
        /// </summary>
        private Point nextCell;
        private Vector2 target;
        private float frozenUntil, empUntil;
        private Stage stage;
        private EnemySpawnData spawnData;
        private Vector2 position;
        private Vector2 currentSpeed;
        private float distanceToBase;
        private float life;
        private float maxLife;
        private bool isAlive;
        private float deathTime;

        public Stage Stage
        {
            get { return stage; }
        }

        public EnemySpawnData SpawnData
        {
            get { return spawnData; }
        }

        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// World units a second; kept while the enemy is held, so it keeps its heading.
        /// </summary>
        public Vector2 CurrentSpeed
        {
            get { return currentSpeed; }
        }

        /// <summary>
        /// World units left to the base, along the road for ground enemies.
        /// </summary>
        public float DistanceToBase
        {
            get { return distanceToBase; }
        }

        public float Life
        {
            get { return life; }
        }

        public float MaxLife
        {
            get { return maxLife; }
        }

        /// <summary>
        /// False once killed or at the base.
        /// </summary>
        public bool IsAlive
        {
            get { return isAlive; }
        }

        /// <summary>
        /// Stage time in seconds when it was killed or reached the base.
        /// </summary>
        public float DeathTime
        {
            get { return deathTime; }
        }

        public bool IsBoss
        {
            get { return SpawnData.IsBoss; }
        }

        public bool IsFlying
        {
            get { return SpawnData.Behavior == EnemyBehavior.FlyingLight || SpawnData.Behavior == EnemyBehavior.FlyingHeavy; }
        }

        public bool IsFrozen
        {
            get { return Stage.Timer.TotalTimeSeconds < frozenUntil; }
        }

        public bool IsAffectedByEMP
        {
            get { return Stage.Timer.TotalTimeSeconds < empUntil; }
        }

        /// <summary>
        /// Stealthy kinds show only under a spy plane or within a radar's range.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                if (!GameGlobals.IsEnemyStealthy(SpawnData.Behavior) || Stage.IsSpyPlaneActive)
                    return true;
                foreach (Turret t in Stage.Turrets)
                {
                    if (t.TurretType == Turret.TurretTypes.Radar && Vector2.Distance(t.Position, Position) <= t.Range)
                        return true;
                }
                return false;
            }
        }

        public Enemy(Stage stage, EnemySpawnData spawnData, Point gate)
        {
            this.stage = stage;
            this.spawnData = spawnData;
            this.maxLife = this.life = GameGlobals.EnemyLife(spawnData.Behavior) * (IsBoss ? GameGlobals.BossLifeFactor : 1);
            this.isAlive = true;
            this.position = ToWorld(gate);
            if (IsFlying)
            {
                target = ToWorld(stage.Map.Bases[0]);
                foreach (Point b in stage.Map.Bases)
                {
                    if (Vector2.Distance(ToWorld(b), Position) < Vector2.Distance(target, Position))
                        target = ToWorld(b);
                }
            }
            else
            {
                nextCell = stage.Map.NextCell(gate);
                target = ToWorld(nextCell);
            }
            // Sets the first heading and distance.
            Update(0);
        }

        private static Vector2 ToWorld(Point cell)
        {
            return new Vector2(cell.X, cell.Y) * 10;
        }

        public void Update(float seconds)
        {
            if (!IsAlive)
                return;

            float speed = GameGlobals.EnemySpeed(SpawnData.Behavior);
            if (IsFrozen)
                speed *= GameGlobals.FreezeSlowdown;
            // An EMP or a bombardment holds the enemy where it is.
            if (IsAffectedByEMP || Stage.IsBombarding)
                speed = 0;

            Vector2 toTarget = target - Position;
            float step = speed * seconds;
            if (toTarget.Length() <= step)
            {
                position = target;
                if (IsFlying || Stage.Map.Distance(nextCell) == 0)
                {
                    ReachBase();
                    return;
                }
                nextCell = Stage.Map.NextCell(nextCell);
                target = ToWorld(nextCell);
                toTarget = target - Position;
            }
            else
            {
                position += Vector2.Normalize(toTarget) * step;
            }

            if (speed > 0)
                currentSpeed = Vector2.Normalize(toTarget) * speed;
            distanceToBase = Vector2.Distance(target, Position) + (IsFlying ? 0 : Stage.Map.Distance(nextCell) * 10);
        }

        private void ReachBase()
        {
            isAlive = false;
            deathTime = Stage.Timer.TotalTimeSeconds;
            distanceToBase = 0;
            Stage.Player.Lives = Math.Max(0, Stage.Player.Lives - 1);
        }

        /// <summary>
        /// The killing hit pays the player, whatever dealt it.
        /// </summary>
        public DamageResult Hit(float damage)
        {
            if (!IsAlive)
                return DamageResult.Ignored;
            life -= damage;
            if (Life > 0)
                return DamageResult.Hit;

            life = 0;
            isAlive = false;
            deathTime = Stage.Timer.TotalTimeSeconds;
            Stage.Player.Money += GameGlobals.EnemyReward(SpawnData.Behavior);
            return DamageResult.Kill;
        }

        public void Freeze()
        {
            frozenUntil = Stage.Timer.TotalTimeSeconds + GameGlobals.FreezeTime;
        }

        public void ApplyEMP()
        {
            empUntil = Stage.Timer.TotalTimeSeconds + GameGlobals.EmpTime;
        }
    }
}
