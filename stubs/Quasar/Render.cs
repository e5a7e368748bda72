// Stand-in for the Quasar engine (not the engine itself): render passes and processes kept as the
// game builds them; with no graphics device they draw nothing and their targets are null.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Elements.Cameras;
using Quasar.Global;
using Quasar.Global.Layout2D;
using Quasar.Materials;
using Quasar.Render.Sorters;

namespace Quasar.Render
{
    public class RenderPass2D
    {
        private readonly List<Scene> sources = new List<Scene>();

        public bool MustClearColor { get; set; }
        public bool MustClearDepth { get; set; }
        public Color BackgroundColor { get; set; }
        public RenderTarget2D RenderTarget { get { return null; } }
        internal IEnumerable<Scene> Sources { get { return sources; } }

        public RenderPass2D(bool usesRenderTarget)
        {
        }

        public static RenderTarget2D CreateRenderTarget()
        {
            return null;
        }

        public static RenderTarget2D CreateRenderTarget(Vector2 size)
        {
            return null;
        }

        public void addSource(Scene scene, SimpleSorter sorter = null)
        {
            sources.Add(scene);
        }

        public void Clear()
        {
            sources.Clear();
        }
    }

    public class RenderProcess
    {
        public RenderPass2D FinalRenderPass { get; private set; }
        public bool Enabled { get; set; } = true;
        public RenderTarget2D RenderTarget { get; private set; }

        public RenderProcess(RenderPass2D pass)
        {
            FinalRenderPass = pass;
        }

        public RenderProcess(RenderTarget2D target, Scene scene)
            : this(new RenderPass2D(true))
        {
            RenderTarget = target;
            FinalRenderPass.addSource(scene);
        }

        public void SetRenderTarget(RenderTarget2D target, bool ownsTarget)
        {
            RenderTarget = target;
        }

        public void addSource(Scene scene)
        {
            FinalRenderPass.addSource(scene);
        }

        public void Dispose()
        {
            FinalRenderPass.Clear();
        }
    }
}

namespace Quasar.Render.Sorters
{
    public class SimpleSorter
    {
        public static SimpleSorter Instance { get; } = new SimpleSorter();
    }
}

namespace Quasar.GameUtils.Render
{
    using Quasar.Render;

    public class FakeDOFRenderProcess : RenderProcess
    {
        public Vector2 BaseDistance { get; set; }
        public Vector2 Aperture { get; set; }

        public FakeDOFRenderProcess(Texture2D source)
            : base(new RenderPass2D(true))
        {
        }
    }

    public class BlurRenderProcess : RenderProcess
    {
        public float Blur { get; set; }

        public BlurRenderProcess(Texture2D source)
            : base(new RenderPass2D(true))
        {
        }
    }
}

namespace Quasar.Scenes
{
    /// <summary>
    /// A scene seen through a 2D camera over the pseudo back buffer.
    /// </summary>
    public class Scene2D : Scene
    {
        public Scene2D()
        {
            Camera = new Camera2D();
        }
    }
}

namespace Quasar.Effects
{
    using Quasar.Scenes;
    using Quasar.Shaders;

    /// <summary>
    /// A full-screen quad drawing a texture through a shader.
    /// </summary>
    public class PostprocessScene : Scene2D
    {
        public class Quad
        {
            public Material Material { get; } = new Material();
        }

        public Quad PostProcess { get; } = new Quad();

        public PostprocessScene(Texture2D texture, Shader shader)
        {
        }
    }
}

namespace Quasar.GameUtils.Meshes
{
    using Quasar.Meshes;

    public class HUDRectangle : Sized2DRectangleMesh
    {
        public HUDRectangle(LayoutData layout)
            : base(layout, null)
        {
        }

        public HUDRectangle(Vector2 size, Vector2 offset)
            : base(size, null)
        {
            Offset = offset;
        }
    }

    public class HUDDetailRectangle : Sized2DRectangleMesh
    {
        public HUDDetailRectangle(LayoutData layout)
            : base(layout, null)
        {
        }
    }
}

namespace Quasar.GameUtils.Storage
{
    public class StorageManager
    {
        public static StorageManager Instance { get; } = new StorageManager();

        public bool SaveEnabled { get; set; } = true;
    }
}
