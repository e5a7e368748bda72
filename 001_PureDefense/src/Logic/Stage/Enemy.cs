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

        // The road cell walked to next and its world position; for fliers, the base's.
        private Point nextCell;
        private Vector2 target;
        private float frozenUntil, empUntil;

        public Stage Stage { get; private set; }
        public EnemySpawnData SpawnData { get; private set; }
        public Vector2 Position { get; private set; }
        // World units a second; kept while the enemy is held, so it keeps its heading.
        public Vector2 CurrentSpeed { get; private set; }
        // World units left to the base, along the road for ground enemies.
        public float DistanceToBase { get; private set; }
        public float Life { get; private set; }
        public float MaxLife { get; private set; }
        // False once killed or at the base.
        public bool IsAlive { get; private set; }
        // Stage time in seconds when it was killed or reached the base.
        public float DeathTime { get; private set; }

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

        // Stealthy kinds show only under a spy plane or within a radar's range.
        public bool IsVisible
        {
            get
            {
                return !GameGlobals.IsEnemyStealthy(SpawnData.Behavior) || Stage.IsSpyPlaneActive ||
                    Stage.Turrets.Exists(t => t.TurretType == Turret.TurretTypes.Radar && Vector2.Distance(t.Position, Position) <= t.Range);
            }
        }

        internal Enemy(Stage stage, EnemySpawnData spawnData, Point gate)
        {
            this.Stage = stage;
            this.SpawnData = spawnData;
            MaxLife = Life = GameGlobals.EnemyLife(spawnData.Behavior) * (IsBoss ? GameGlobals.BossLifeFactor : 1);
            IsAlive = true;
            Position = ToWorld(gate);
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

        internal void Update(float seconds)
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
                Position = target;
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
                Position += Vector2.Normalize(toTarget) * step;
            }

            if (speed > 0)
                CurrentSpeed = Vector2.Normalize(toTarget) * speed;
            DistanceToBase = Vector2.Distance(target, Position) + (IsFlying ? 0 : Stage.Map.Distance(nextCell) * 10);
        }

        private void ReachBase()
        {
            IsAlive = false;
            DeathTime = Stage.Timer.TotalTimeSeconds;
            DistanceToBase = 0;
            Stage.Player.Lives = Math.Max(0, Stage.Player.Lives - 1);
        }

        // The killing hit pays the player, whatever dealt it.
        public DamageResult Hit(float damage)
        {
            if (!IsAlive)
                return DamageResult.Ignored;
            Life -= damage;
            if (Life > 0)
                return DamageResult.Hit;

            Life = 0;
            IsAlive = false;
            DeathTime = Stage.Timer.TotalTimeSeconds;
            Stage.Player.Money += GameGlobals.EnemyReward(SpawnData.Behavior);
            return DamageResult.Kill;
        }

        internal void Freeze()
        {
            frozenUntil = Stage.Timer.TotalTimeSeconds + GameGlobals.FreezeTime;
        }

        internal void ApplyEMP()
        {
            empUntil = Stage.Timer.TotalTimeSeconds + GameGlobals.EmpTime;
        }
    }
}
