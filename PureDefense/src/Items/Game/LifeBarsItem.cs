using Microsoft.Xna.Framework;
using Quasar.Elements;
using Quasar.Global;
using Quasar.Meshes;
using Quasar.Textures;
using PureDefense.Logic.Stage;

namespace PureDefense.Items.Game
{
    /// <summary>
    /// A life bar over each hurt, living, visible enemy, on the 2D overlay where the stage camera
    /// sees it: as long as the life left, from green to red.
    /// </summary>
    class LifeBarsItem : RenderItem
    {
        private Stage stage;
        private Camera stageCamera;
        private RectangleListMesh bars;

        public LifeBarsItem(Stage stage, Camera stageCamera)
        {
            this.stage = stage;
            this.stageCamera = stageCamera;
            bars = new RectangleListMesh(100, TextureManager.Textures["LifeBar"]);
            addMesh(bars);
        }

        protected override void DoUpdate()
        {
            bars.ClearRectangles();
            var data = new RectangleListMesh.RectangleData();
            foreach (Enemy enemy in stage.Enemies)
            {
                // A stealthy enemy's bar would give it away.
                if (!enemy.IsAlive || !enemy.IsVisible || enemy.Life >= enemy.MaxLife)
                    continue;
                float life = enemy.Life / enemy.MaxLife;
                // Fliers hover about 10 units up (EnemyItem), so their bar sits higher.
                data.Position = new Vector3(GameCamera.WorldToScreen(stageCamera, new Vector3(enemy.Position.X, enemy.IsFlying ? 18f : 8f, enemy.Position.Y)), 0);
                data.Size = new Vector2(30f * life, 4f);
                data.Diffuse = new Vector4(Vector3.Lerp(Vector3.UnitX, Vector3.UnitY, life), 1);
                bars.AddRectangle(ref data);
            }
            bars.UpdateData();
            base.DoUpdate();
        }
    }
}
