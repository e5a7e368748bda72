using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.Elements;
using Quasar.Global;
using Quasar.Meshes;
using Quasar.Textures;
using PureDefense.Logic.Stage;

namespace PureDefense.Items.Game
{
    /// <summary>
    /// A short-lived marker on the 2D overlay where each enemy came in: a red square that widens
    /// and fades over a second and a half of stage time.
    /// </summary>
    class SpawnedEnemiesItem : RenderItem
    {
        private const float MarkerTime = 1.5f;

        private Stage stage;
        private Camera stageCamera;
        private RectangleListMesh markers;
        /// <summary>
        /// Where each enemy came in (world units) and when (stage seconds).
        /// </summary>
        private List<KeyValuePair<Vector3, float>> spawns = new List<KeyValuePair<Vector3, float>>();

        public SpawnedEnemiesItem(Stage stage, Camera stageCamera)
        {
            this.stage = stage;
            this.stageCamera = stageCamera;
            markers = new RectangleListMesh(100, TextureManager.Textures["SpawnMarker"]);
            addMesh(markers);

            stage.OnEnemySpawned += new Action<Enemy>(stage_OnEnemySpawned);
        }

        void stage_OnEnemySpawned(Enemy enemy)
        {
            spawns.Add(new KeyValuePair<Vector3, float>(new Vector3(enemy.Position.X, 0, enemy.Position.Y), stage.Timer.TotalTimeSeconds));
        }

        protected override void DoUpdate()
        {
            // Stage time, so the markers stand still while the stage is paused.
            for (int i = spawns.Count - 1; i >= 0; i--)
            {
                if (stage.Timer.TimeSince(spawns[i].Value) > MarkerTime)
                    spawns.RemoveAt(i);
            }

            markers.ClearRectangles();
            var data = new RectangleListMesh.RectangleData();
            foreach (KeyValuePair<Vector3, float> spawn in spawns)
            {
                float age = stage.Timer.TimeSince(spawn.Value) / MarkerTime;
                data.Position = new Vector3(GameCamera.WorldToScreen(stageCamera, spawn.Key), 0);
                data.Size = new Vector2(20 + 60 * age);
                data.Diffuse = new Vector4(1, 0, 0, 1 - age);
                markers.AddRectangle(ref data);
            }
            markers.UpdateData();
            base.DoUpdate();
        }

        public override void Dispose()
        {
            stage.OnEnemySpawned -= new Action<Enemy>(stage_OnEnemySpawned);
            base.Dispose();
        }
    }
}
