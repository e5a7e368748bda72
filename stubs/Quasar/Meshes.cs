// Stand-in for the Quasar engine (not the engine itself): blank meshes and fonts with fixed metrics.
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Global.Layout2D;

namespace Quasar.Meshes
{
    public class XMesh : Mesh
    {
        public XMesh(string name)
        {
        }
    }

    public static class MeshManager
    {
        /// <summary>
        /// One shared mesh a name.
        /// </summary>
        public static Library<Mesh> Meshes { get; } = new Library<Mesh>(name => new Mesh());
    }

    public class Sized2DRectangleMesh : Mesh
    {
        public Vector2 Size { get; set; }
        public float Rotation { get; set; }

        public Sized2DRectangleMesh(Vector2 size, Texture2D texture)
        {
            Size = size;
            Texture = texture;
        }

        public Sized2DRectangleMesh(LayoutData layout, Texture2D texture)
            : this(layout.size, texture)
        {
            Offset = layout.position;
        }
    }

    public class TileMesh : Mesh
    {
        public int[] TileIndices { get; set; }

        public TileMesh(Point tiles, Vector2 tileSize, Vector2 tilesInTexture, Texture2D texture)
        {
            Texture = texture;
        }
    }

    public class BorderedRectangle : Mesh
    {
        public BorderedRectangle(Texture2D texture, Vector2 size, Vector2 offset, float[] borders, float[] textureBorders)
        {
            Texture = texture;
            Offset = offset;
        }
    }

    public class RectangleListMesh : Mesh
    {
        public struct RectangleData
        {
            public Vector3 Position;
            public Vector2 Size;
            public float Rotation;
            public Vector4 Diffuse;
        }

        public RectangleListMesh(int capacity, Texture2D texture)
        {
            Texture = texture;
        }

        public void ClearRectangles()
        {
        }

        public void AddRectangle(ref RectangleData data)
        {
        }

        public void UpdateData()
        {
        }
    }
}

namespace Quasar.Meshes.Text
{
    public enum HorizontalAlignment { Left, Center, Right }

    public enum VerticalAlignment { Center }

    /// <summary>
    /// A font with fixed metrics: every glyph 16 wide, lines 32 high.
    /// </summary>
    public class BitmapFont
    {
        public struct Metrics
        {
            public float Width;
            public float LineHeight;
        }

        public class Glyphs
        {
            public Metrics this[char glyph] { get { return new Metrics { Width = 16, LineHeight = 32 }; } }
        }

        public Glyphs CharInfo { get; } = new Glyphs();
        public Metrics FontInfo { get { return CharInfo[' ']; } }
    }

    public static class BitmapFontManager
    {
        public static Library<BitmapFont> Fonts { get; } = new Library<BitmapFont>(name => new BitmapFont());
    }

    /// <summary>
    /// Where and how a text is laid out; nothing is drawn, so nothing of it is kept.
    /// </summary>
    public class TextDrawProperties
    {
        public TextDrawProperties(HorizontalAlignment alignment)
        {
        }

        public TextDrawProperties(Vector2 position, HorizontalAlignment alignment)
        {
        }
    }

    public class TextBoxDrawProperties
    {
        public TextBoxDrawProperties(HorizontalAlignment alignment, LayoutData box)
        {
        }

        public TextBoxDrawProperties(HorizontalAlignment alignment, LayoutData box, float scale, VerticalAlignment verticalAlignment)
        {
        }
    }

    /// <summary>
    /// A line of text; drawn, it is listed on the screen.
    /// </summary>
    public class TextMesh : Mesh
    {
        public StringBuilder StringBuilder { get; } = new StringBuilder();
        public float Scale { get; set; } = 1f;

        public TextMesh(BitmapFont font, TextDrawProperties properties, int capacity, bool dynamic = false)
        {
        }

        public string Text
        {
            get { return StringBuilder.ToString(); }
            set { StringBuilder.Clear().Append(value); }
        }

        internal override string ScreenText { get { return Text; } }
    }

    public class TextBoxMesh : TextMesh
    {
        public float LineSpacing { get; set; } = 1f;

        public TextBoxMesh(BitmapFont font, TextBoxDrawProperties properties, int capacity)
            : base(font, null, capacity)
        {
        }
    }
}
