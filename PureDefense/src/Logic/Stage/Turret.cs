using System;
using Microsoft.Xna.Framework;
using Quasar.Language;

namespace PureDefense.Logic.Stage
{
    /// <summary>
    /// A turret built on a cell. It fires at visible enemies in range (AntiAir at flying ones, the
    /// rest at ground ones); Freeze slows every one in range, Radar fires nothing but reveals
    /// stealthy enemies, Energy is the solar plant that gathers money. Kills give experience,
    /// which makes upgrades available.
    /// </summary>
    class Turret
    {
        public enum TurretTypes { Standard, Cannon, Gatling, AntiAir, Artillery, Freeze, Energy, Radar, Count }

        private int experience;
        private float lastShotTime;
        private Stage stage;
        private TurretTypes turretType;
        private Vector2 position;
        private int upgradeLevel;
        private float gatherableResources;
        private Vector2 lastEnemyShotPos;

        public Stage Stage
        {
            get { return stage; }
        }

        public TurretTypes TurretType
        {
            get { return turretType; }
        }

        /// <summary>
        /// World units: the cell times 10.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        public int UpgradeLevel
        {
            get { return upgradeLevel; }
        }

        /// <summary>
        /// The solar plant's gathered money, up to GameGlobals.SolarPlantCapacity.
        /// </summary>
        public float GatherableResources
        {
            get { return gatherableResources; }
        }

        public Vector2 LastEnemyShotPos
        {
            get { return lastEnemyShotPos; }
        }

        public event Action<Turret> OnShoot;
        public event Action<Turret> OnUpgrade;
        public event Action<Turret> OnUpgradeAvailable;

        public bool IsSolarPlant
        {
            get { return TurretType == TurretTypes.Energy; }
        }

        public float Range
        {
            get { return GameGlobals.GetTurretDefaultRange(TurretType) * (1 + UpgradeLevel * GameGlobals.UpgradeRangeBonus); }
        }

        /// <summary>
        /// An upgrade waits once the experience reaches the next level's threshold; solar plants take none.
        /// </summary>
        public bool CanApplyUpgrades
        {
            get { return !IsSolarPlant && UpgradeLevel < GameGlobals.MaxUpgradeLevel && experience >= GameGlobals.UpgradeExperience(UpgradeLevel); }
        }

        public Turret(Stage stage, TurretTypes type, Vector2 cell)
        {
            this.stage = stage;
            this.turretType = type;
            this.position = cell * 10;
            this.lastShotTime = stage.Timer.TotalTimeSeconds;
        }

        public void Update(float seconds)
        {
            if (IsSolarPlant)
            {
                gatherableResources = Math.Min(GameGlobals.SolarPlantCapacity, GatherableResources + GameGlobals.SolarPlantRate * seconds);
                return;
            }
            if (TurretType == TurretTypes.Radar || Stage.Timer.TimeSince(lastShotTime) < GameGlobals.TurretFireInterval(TurretType))
                return;

            // Freeze hits every enemy in range; the others the one nearest its base.
            Enemy target = null;
            bool shot = false;
            foreach (Enemy enemy in Stage.Enemies)
            {
                if (!enemy.IsAlive || enemy.IsFlying != (TurretType == TurretTypes.AntiAir) || !enemy.IsVisible ||
                    Vector2.Distance(Position, enemy.Position) > Range)
                    continue;
                if (TurretType == TurretTypes.Freeze)
                {
                    enemy.Freeze();
                    Fire(enemy);
                    shot = true;
                }
                else if (target == null || enemy.DistanceToBase < target.DistanceToBase)
                {
                    target = enemy;
                }
            }
            if (target != null)
            {
                Fire(target);
                shot = true;
            }
            if (shot)
            {
                lastShotTime = Stage.Timer.TotalTimeSeconds;
                if (OnShoot != null)
                    OnShoot(this);
            }
        }

        private void Fire(Enemy enemy)
        {
            lastEnemyShotPos = enemy.Position;
            float damage = GameGlobals.TurretDamage(TurretType) * (1 + UpgradeLevel * GameGlobals.UpgradeDamageBonus);
            if (enemy.Hit(damage) == DamageResult.Kill)
                AddExperience(GameGlobals.KillExperience);
        }

        public void AddExperience(int amount)
        {
            bool waiting = CanApplyUpgrades;
            experience += amount;
            if (!waiting && CanApplyUpgrades && OnUpgradeAvailable != null)
                OnUpgradeAvailable(this);
        }

        public void ApplyUpgrade()
        {
            upgradeLevel++;
            if (OnUpgrade != null)
                OnUpgrade(this);
        }

        /// <summary>
        /// Empties the solar plant and gives what it had gathered.
        /// </summary>
        public int CollectResources()
        {
            int amount = (int)GatherableResources;
            gatherableResources = 0;
            return amount;
        }

        #region Type texts
        /// <summary>
        /// The model name: "Turrets/" + this.
        /// </summary>
        public static string TurretTypeText(TurretTypes type)
        {
            return type.ToString();
        }

        public static string GetTurretTypeTitle(TurretTypes type)
        {
            return LanguageExtender.Translate("TURRET_" + type.ToString().ToUpperInvariant() + "_TITLE");
        }

        public static string GetTurretTypeDescription(TurretTypes type)
        {
            return LanguageExtender.Translate("TURRET_" + type.ToString().ToUpperInvariant() + "_DESC");
        }
        #endregion
    }
}
