/*
 * Final full-screen post-process that draws the given texture with the "Final" shader and exposes
 * a setter for the material's diffuse-with-alpha colour. When a stage is supplied, each update
 * eases the shader's first float parameter toward 0 while the stage is playable and toward 1
 * otherwise.
 */
using Quasar.Textures;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Effects;
using Microsoft.Xna.Framework;
using Quasar.Elements;
using Quasar.Global;
using Quasar.Shaders;
using Quasar.Scenes;
using PureDefense.Logic.Stage;
using Quasar;

namespace PureDefense.Scenes
{
    class FinalScene : PostprocessScene
    {
        private Stage stage;

        public Vector4 Color
        {
            set
            {
                PostProcess.Material.DiffuseWithAlpha = value;
            }
        }

        private Camera gameCamera;

        public FinalScene(Camera gameCamera, Texture2D texture, Stage stage) :
            base(texture, ShaderManager.Shaders["Final"])
        {
            this.stage = stage;
            this.gameCamera = gameCamera;

            // Registers one Vector4 slot and one float slot. Update writes FloatParameters[0], so
            // the float slot must exist before the first update.
            PostProcess.Material.Vector4Parameters.Add(Vector4.Zero);
            PostProcess.Material.FloatParameters.Add(0.0f);
        }

        /// <summary>
        /// Without a stage, Update never touches the float parameter and it stays at 0.
        /// </summary>
        public FinalScene(Camera gameCamera, Texture2D texture) :
            this(gameCamera, texture, null)
        {
           
        }

        public override void Update()
        {
            if (stage != null)
            {
                // Passed through GameMath.Damping with 0.95 each frame rather than set straight to
                // the target.
                PostProcess.Material.FloatParameters[0] =
                    GameMath.Damping(PostProcess.Material.FloatParameters[0],
                    stage.IsInPlayableState ? 0.0f : 1.0f, 0.95f);
            }
            base.Update();
        }
    }
}
