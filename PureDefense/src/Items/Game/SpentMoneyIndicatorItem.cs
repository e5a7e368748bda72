using System;
using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Elements;
using Quasar.Global;
using Quasar.Meshes.Text;
using PureDefense.Logic.Stage;

namespace PureDefense.Items.Game
{
    /// <summary>
    /// The money just spent, e.g. "-120$", in red over the cell it was spent on; it rises for two
    /// seconds, then hides until the next purchase.
    /// </summary>
    class SpentMoneyIndicatorItem : RenderItem
    {
        private Player player;
        private Camera stageCamera;
        private TextMesh text;
        private Vector3 spentAt;
        private float spentTime;

        /// <summary>
        /// camera, the 2D scene's own, is not needed: WorldToScreen already gives its units.
        /// </summary>
        public SpentMoneyIndicatorItem(Stage stage, Camera stageCamera, Camera camera)
        {
            this.player = stage.Player;
            this.stageCamera = stageCamera;

            text = new TextMesh(BitmapFontManager.Fonts["HUD_Big"], new TextDrawProperties(HorizontalAlignment.Center), 10, true);
            // Red, as the money counter while it counts down.
            text.Diffuse = Vector3.UnitX;
            addMesh(text);
            Visible = false;

            player.OnMoneySpent += new Action<int>(player_OnMoneySpent);
        }

        void player_OnMoneySpent(int amount)
        {
            text.Text = "-" + amount + "$";
            // The cursor's cell, where the turret was built.
            spentAt = new Vector3(player.CurrentCell.X * 10f, 10f, player.CurrentCell.Y * 10f);
            spentTime = Timer.DefaultTimer.TotalTimeSeconds;
            Visible = true;
        }

        protected override void DoUpdate()
        {
            float age = Timer.DefaultTimer.TimeSince(spentTime);
            if (age > 2f)
                Visible = false;
            // Rises 20 units a second.
            Transform.Translation = new Vector3(GameCamera.WorldToScreen(stageCamera, spentAt) + new Vector2(0, 20f * age), 0);
            base.DoUpdate();
        }

        public override void Dispose()
        {
            player.OnMoneySpent -= new Action<int>(player_OnMoneySpent);
            base.Dispose();
        }
    }
}
