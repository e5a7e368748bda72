using System.Collections.Generic;
using Quasar;
using Quasar.Particles;
using PureDefense.Items.Game;
using PureDefense.Logic.Stage;

namespace PureDefense.Scenes
{
    /// <summary>
    /// The 3D stage seen through the game camera: the map, the player's cursor, an item per built
    /// turret and an item per enemy, kept in step with the stage each update.
    /// </summary>
    class StageScene : Scene
    {
        private Stage stage;
        private ParticleSystem shotParticles;
        private int turretCount;
        private Dictionary<Enemy, EnemyItem> enemyItems = new Dictionary<Enemy, EnemyItem>();

        private GameCamera gameCamera;

        public GameCamera GameCamera
        {
            get { return gameCamera; }
        }

        public StageScene(Stage stage)
        {
            this.stage = stage;

            this.gameCamera = new GameCamera(stage);
            Camera = GameCamera;
            // Held as an item so the scene moves it each update, before the items it looks at.
            Add(GameCamera);

            Add(new MapItem(stage));
            Add(new PlayerItem(stage));

            // One system for every turret's muzzle bursts, on the stage clock like the base smoke.
            shotParticles = ParticleSystem.Load("ShotParticles");
            shotParticles.Timer = stage.Timer;
            Add(shotParticles);
        }

        public override void Update()
        {
            // Turrets are only ever appended and stay for the whole stage, so the ones past the
            // count already shown are new.
            for (; turretCount < stage.Turrets.Count; turretCount++)
                Add(new TurretItem(stage.Turrets[turretCount], shotParticles));

            foreach (Enemy enemy in stage.Enemies)
            {
                if (!enemyItems.ContainsKey(enemy))
                {
                    EnemyItem enemyItem = new EnemyItem(enemy);
                    enemyItems.Add(enemy, enemyItem);
                    Add(enemyItem);
                }
            }
            // An enemy that left the stage takes its item with it.
            List<Enemy> leftEnemies = new List<Enemy>();
            foreach (Enemy enemy in enemyItems.Keys)
            {
                if (!stage.Enemies.Contains(enemy))
                    leftEnemies.Add(enemy);
            }
            foreach (Enemy enemy in leftEnemies)
            {
                Remove(enemyItems[enemy]);
                enemyItems[enemy].Dispose();
                enemyItems.Remove(enemy);
            }

            base.Update();
        }

        /// <summary>
        /// The base scene disposes the items; the lookup only needs emptying.
        /// </summary>
        public override void Dispose()
        {
            enemyItems.Clear();
            base.Dispose();
        }
    }
}
