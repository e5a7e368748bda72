// Stand-in for the Quasar engine (not the engine itself): the clock, scenes and meshes, headless.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Elements;
using Quasar.Global;
using Quasar.Materials;
using Quasar.Meshes.Text;

namespace Quasar
{
    /// <summary>
    /// A clock in milliseconds. The engine advances the default timer by one frame each loop; other
    /// timers advance when their owner updates them.
    /// </summary>
    public class Timer
    {
        public static Timer DefaultTimer { get; } = new Timer();

        public float TotalTime { get; private set; }
        public float TotalTimeSeconds { get { return TotalTime / 1000f; } }
        public float LastIntervalSeconds { get; private set; }

        /// <summary>
        /// Advances the clock; zero is a frame in which the clock stands still.
        /// </summary>
        public void Update(float seconds)
        {
            LastIntervalSeconds = seconds;
            TotalTime += seconds * 1000f;
        }

        public float TimeSince(float seconds)
        {
            return TotalTimeSeconds - seconds;
        }
    }

    public static class Engine
    {
        private static readonly List<Action> disposeHandlers = new List<Action>();

        public static GameUtils.Game.BaseGame Game { get; internal set; }

        public static void RegisterDisposeHandler(Action handler)
        {
            disposeHandlers.Add(handler);
        }

        internal static void Dispose()
        {
            foreach (Action handler in disposeHandlers.ToArray())
                handler();
            disposeHandlers.Clear();
        }
    }

    /// <summary>
    /// A set of elements updated together; drawing it lists the texts of its visible items.
    /// </summary>
    public class Scene
    {
        protected readonly List<Element> items = new List<Element>();

        public Camera Camera { get; set; }
        public bool Enabled { get; set; } = true;

        public void Add(Element element)
        {
            items.Add(element);
        }

        public void Remove(Element element)
        {
            items.Remove(element);
        }

        protected void addLight(Light light)
        {
            Add(light);
        }

        public virtual void Update()
        {
            foreach (Element element in items.ToArray())
                element.Update();
        }

        internal virtual void Draw(List<string> screen)
        {
            foreach (Element element in items)
                element.Draw(screen);
        }

        public virtual void Dispose()
        {
            foreach (Element element in items.ToArray())
                element.Dispose();
            items.Clear();
        }
    }

    /// <summary>
    /// A blank mesh: it keeps what the game sets on it and draws nothing.
    /// </summary>
    public class Mesh
    {
        public Material FirstMaterial { get; private set; } = new Material();
        public Shaders.Shader Shader { get; set; }
        public Vector3 Ambient { get; set; }
        public float Alpha { get; set; } = 1f;
        public Vector2 Offset { get; set; }
        public bool UseXZCoords { get; set; }
        public float ZValue { get; set; }

        public Vector3 Diffuse
        {
            get { return FirstMaterial.Diffuse; }
            set { FirstMaterial.Diffuse = value; }
        }

        /// <summary>
        /// The main texture is the material's first one.
        /// </summary>
        public Texture2D Texture
        {
            set
            {
                if (FirstMaterial.Textures.Count == 0) FirstMaterial.Textures.Add(value);
                else FirstMaterial.Textures[0] = value;
            }
        }

        public Mesh Clone()
        {
            Mesh clone = (Mesh)MemberwiseClone();
            clone.FirstMaterial = FirstMaterial.Clone();
            return clone;
        }

        internal virtual string ScreenText { get { return null; } }
    }
}

namespace Quasar.Materials
{
    public class Material
    {
        public List<Texture2D> Textures { get; private set; } = new List<Texture2D>();
        public List<float> FloatParameters { get; private set; } = new List<float>();
        public List<Vector4> Vector4Parameters { get; private set; } = new List<Vector4>();
        public Vector3 Diffuse { get; set; } = Vector3.One;
        public Vector3 Specular { get; set; }
        public float Shininess { get; set; }
        public float AlphaTest { get; set; }
        public Vector4 DiffuseWithAlpha { get; set; }

        public void SetForcedAlpha(bool forced)
        {
        }

        internal Material Clone()
        {
            Material clone = (Material)MemberwiseClone();
            clone.Textures = new List<Texture2D>(Textures);
            clone.FloatParameters = new List<float>(FloatParameters);
            clone.Vector4Parameters = new List<Vector4>(Vector4Parameters);
            return clone;
        }
    }
}

namespace Quasar.Elements
{
    public class Camera : Element
    {
        protected Matrix projection = Matrix.Identity;
        protected Transform cameraTransform;

        public Camera()
        {
            cameraTransform = Transform;
        }

        public Matrix Projection { get { return projection; } }
    }

    public class Light : Element
    {
        public Vector3 Ambient { get; set; }
        public Vector3 Diffuse { get; set; }
    }
}

namespace Quasar.Elements.Cameras
{
    public class Camera2D : Camera
    {
        public const float PseudoBackBufferWidth = 1280;
        public const float PseudoBackBufferHeight = 720;
    }
}

namespace Quasar.Elements.Items
{
    public class EmitterElement : Element
    {
        public Particles.ParticleEmitter Emitter { get; }

        public EmitterElement(Particles.ParticleEmitter emitter)
        {
            Emitter = emitter;
        }
    }
}
