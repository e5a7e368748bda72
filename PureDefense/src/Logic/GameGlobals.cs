using PureDefense.Logic.Stage;

namespace PureDefense.Logic
{
    /// <summary>
    /// The game's numbers: per turret and enemy type, upgrades and care packages. Distances are in
    /// world units (a map cell is 10), times in seconds of stage time.
    /// </summary>
    static class GameGlobals
    {
        #region Turrets
        /// <summary>
        /// By Turret.TurretTypes: Standard, Cannon, Gatling, AntiAir, Artillery, Freeze, Energy, Radar.
        /// </summary>
        private static readonly int[] turretPrices = { 100, 200, 250, 150, 350, 200, 150, 150 };
        private static readonly float[] turretRanges = { 25, 25, 20, 35, 50, 18, 0, 30 };
        private static readonly float[] turretDamages = { 10, 40, 4, 15, 70, 2, 0, 0 };
        private static readonly float[] turretFireIntervals = { 0.6f, 1.5f, 0.12f, 0.5f, 3f, 1f, 0, 0 };
        /// <summary>
        /// Experience a turret needs in all for its next upgrade, by its upgrade level.
        /// </summary>
        private static readonly int[] upgradeExperience = { 3, 8, 15 };

        public static int TurretPrice(Turret.TurretTypes type)
        {
            return turretPrices[(int)type];
        }

        public static float GetTurretDefaultRange(Turret.TurretTypes type)
        {
            return turretRanges[(int)type];
        }

        /// <summary>
        /// A shot's damage at upgrade level 0.
        /// </summary>
        public static float TurretDamage(Turret.TurretTypes type)
        {
            return turretDamages[(int)type];
        }

        public static float TurretFireInterval(Turret.TurretTypes type)
        {
            return turretFireIntervals[(int)type];
        }

        public static int UpgradeExperience(int level)
        {
            return upgradeExperience[level];
        }

        public const int MaxUpgradeLevel = 3;
        public const int KillExperience = 1;
        /// <summary>
        /// Range and damage grow by these parts of the default per upgrade level.
        /// </summary>
        public const float UpgradeRangeBonus = 0.15f;
        public const float UpgradeDamageBonus = 0.3f;
        public const float FreezeSlowdown = 0.5f;
        public const float FreezeTime = 2f;
        /// <summary>
        /// Money a second, up to the capacity.
        /// </summary>
        public const float SolarPlantRate = 10f;
        public const float SolarPlantCapacity = 500f;
        #endregion

        #region Enemies
        /// <summary>
        /// By Enemy.EnemyBehavior: Standard, Fast, Hard, FlyingLight, FlyingHeavy.
        /// </summary>
        private static readonly float[] enemyLives = { 40, 25, 120, 30, 100 };
        private static readonly float[] enemySpeeds = { 8, 16, 5, 12, 7 };
        private static readonly int[] enemyRewards = { 10, 12, 25, 15, 30 };

        public static float EnemyLife(Enemy.EnemyBehavior behavior)
        {
            return enemyLives[(int)behavior];
        }

        /// <summary>
        /// World units a second.
        /// </summary>
        public static float EnemySpeed(Enemy.EnemyBehavior behavior)
        {
            return enemySpeeds[(int)behavior];
        }

        /// <summary>
        /// Money for a kill.
        /// </summary>
        public static int EnemyReward(Enemy.EnemyBehavior behavior)
        {
            return enemyRewards[(int)behavior];
        }

        /// <summary>
        /// Stealthy enemies are hidden unless under a spy plane or within a radar's range.
        /// </summary>
        public static bool IsEnemyStealthy(Enemy.EnemyBehavior behavior)
        {
            return behavior == Enemy.EnemyBehavior.Fast;
        }

        public const float BossLifeFactor = 8f;
        /// <summary>
        /// Seconds between two enemies entering.
        /// </summary>
        public const float SpawnInterval = 1f;
        /// <summary>
        /// Seconds a fallen enemy stays in Stage.Enemies.
        /// </summary>
        public const float CorpseTime = 1f;
        #endregion

        #region Care packages
        public const float CarePackageInterval = 30f;
        public const int CarePackageMoney = 200;
        public const float SpyPlaneTime = 20f;
        public const float AirStrikeDamage = 80f;
        /// <summary>
        /// Ranges are the ones PlayerItem draws.
        /// </summary>
        public const float BombardmentRange = 25f;
        public const float BombardmentTime = 4f;
        /// <summary>
        /// Damage a second while it lasts.
        /// </summary>
        public const float BombardmentDamage = 30f;
        public const float EmpRange = 20f;
        public const float EmpTime = 5f;
        public const float ExperienceRange = 13.75f;
        public const int ExperiencePackageAmount = 5;
        #endregion

        /// <summary>
        /// Seconds from the end of play to Finished.
        /// </summary>
        public const float EndingTime = 2f;
    }
}
