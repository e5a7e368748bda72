using System;
using Microsoft.Xna.Framework;
using Quasar.Elements;
using Quasar.Elements.Cameras;
using PureDefense.Logic.Stage;

namespace PureDefense.Items.Game
{
    /// <summary>
    /// The stage's perspective camera over the map. Its mode comes from the game config each
    /// update: Overview shows the whole map from above, Follow keeps close over the player's cursor.
    /// </summary>
    class GameCamera : Camera
    {
        public enum CameraModes { Overview = 0, Follow = 1 }

        private const float FieldOfView = MathHelper.PiOver4;
        private const float AspectRatio = Camera2D.PseudoBackBufferWidth / Camera2D.PseudoBackBufferHeight;

        private Stage stage;

        public GameCamera(Stage stage)
        {
            this.stage = stage;
            projection = Matrix.CreatePerspectiveFieldOfView(FieldOfView, AspectRatio, 1f, 2000f);
            Place();
        }

        protected override void DoUpdate()
        {
            Place();
            base.DoUpdate();
        }

        /// <summary>
        /// A map cell is 10 world units and cell (x,y) sits at (x*10, 0, y*10).
        /// </summary>
        private void Place()
        {
            Vector3 target, eye;
            switch (PureDefenseGame.GameConfig.CameraMode)
            {
                case CameraModes.Follow:
                    target = new Vector3(stage.Player.CurrentCell.X * 10f, 0, stage.Player.CurrentCell.Y * 10f);
                    eye = target + new Vector3(0, 60f, 30f);
                    break;
                default:
                    Point size = stage.Map.Size;
                    target = new Vector3((size.X - 1) * 5f, 0, (size.Y - 1) * 5f);
                    // High enough for the map's depth and width to fit the view, with 10% to spare.
                    float tan = (float)Math.Tan(FieldOfView / 2);
                    float height = 1.1f * Math.Max(size.Y * 5f / tan, size.X * 5f / (tan * AspectRatio));
                    // Slightly tilted, seen from the bottom edge's side.
                    eye = target + new Vector3(0, height, height * 0.25f);
                    break;
            }
            cameraTransform.Matrix = Matrix.CreateLookAt(eye, target, Vector3.Up);
        }

        /// <summary>
        /// Where a world point seen through camera falls on a 2D scene: pseudo back buffer units,
        /// origin at the centre, Y up.
        /// </summary>
        public static Vector2 WorldToScreen(Camera camera, Vector3 position)
        {
            Vector4 clip = Vector4.Transform(new Vector4(position, 1f), camera.Transform.WorldMatrix * camera.Projection);
            return new Vector2(clip.X / clip.W * Camera2D.PseudoBackBufferWidth / 2, clip.Y / clip.W * Camera2D.PseudoBackBufferHeight / 2);
        }
    }
}
