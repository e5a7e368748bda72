/*
 * Builds a full-screen menu background scene: a blue-tinted textured rectangle plus a particle
 * system that bursts at a random spot every four seconds. The scene is created on first access and
 * shared through a static accessor. The engine's dispose handler disposes it and clears the cached
 * instance.
 */
using System;
using Quasar;
using Quasar.Materials;
using Quasar.Meshes;
using Quasar.Textures;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Effects;
using Quasar.Global;
using Quasar.Scenes;
using Microsoft.Xna.Framework;
using Quasar.Particles;
using Quasar.GUI;

namespace PureDefense.Scenes
{
    class BGScene : Scene2D
    {
        #region Singleton

        // Singleton
        private static BGScene instance;
        /// <summary>
        /// Creates the scene on first access and returns the same object afterwards, until
        /// OnDispose clears the field.
        /// </summary>
        public static BGScene Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BGScene();
                }
                return instance;
            }
        }

        /// <summary>
        /// Registered with the engine in the constructor. Nulling the field after disposing means a
        /// later Instance call builds a fresh scene instead of returning a disposed one.
        /// </summary>
        private void OnDispose()
        {
            this.Dispose();
            instance = null;
        }
        #endregion

        private ParticleSystem radar;

        /// <summary>
        /// Timer time, in seconds, of the last burst. Starting at zero means the first burst fires
        /// once total time passes four seconds.
        /// </summary>
        private float lastTime = 0.0f;

        private BGScene()
        {
            Engine.RegisterDisposeHandler(OnDispose);

            Quasar.Elements.Light light = new Quasar.Elements.Light();

            light.Ambient = light.Diffuse = Vector3.One;
            light.Transform.Translation = new Vector3(10, 10, 10);

            addLight(light);

            // Width is 1.7777778 times the pseudo back-buffer height, a 16:9 ratio. For a height
            // of 720 the rectangle is 1280 by 720.
            RenderItem radarBack = new RenderItem(new Quasar.Meshes.Sized2DRectangleMesh(new Vector2(1.7777778f * Quasar.Elements.Cameras.Camera2D.PseudoBackBufferHeight, Quasar.Elements.Cameras.Camera2D.PseudoBackBufferHeight), TextureManager.Textures["GUI/Background"]));
            radarBack.Mesh.FirstMaterial.Textures.Add(TextureManager.Textures["Sonar"]);
            radarBack.Mesh.Shader = Quasar.Shaders.ShaderManager.Shaders["MenuBGImage"];
            radarBack.Mesh.Diffuse = new Vector3(0.1f, 0.5f, 1.0f);
            radarBack.Mesh.Ambient = radarBack.Mesh.Diffuse;
            Add(radarBack);

            radar = ParticleSystem.Load("MenuParticles");

            Add(radar);

        }

        public override void Update()
        {
            // Fires at most one burst per update, and only after more than four seconds since the
            // last one. lastTime is then set to the current time rather than advanced by four, so
            // any overshoot is not carried into the next interval.
            if (Timer.DefaultTimer.TotalTimeSeconds - lastTime > 4.0f)
            {
                // Each coordinate is 0.4 times the pseudo back-buffer size times a random factor
                // from -1 to 1. For a width of 1280, x spans about -512 to 512; z stays 0.
                radar.Burst(new Vector3(
                    Quasar.Elements.Cameras.Camera2D.PseudoBackBufferWidth * 0.4f * GameMath.Random.NextFloat(-1.0f, 1.0f),
                    Quasar.Elements.Cameras.Camera2D.PseudoBackBufferHeight * 0.4f * GameMath.Random.NextFloat(-1.0f, 1.0f),
                    0));

                lastTime = Timer.DefaultTimer.TotalTimeSeconds;
            }

            base.Update();
        }

    }
}
