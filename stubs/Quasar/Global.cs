// Stand-in for the Quasar engine (not the engine itself): elements, items and the math helpers.
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Quasar.Global.Layout2D;

namespace Quasar.Global
{
    public class Transform
    {
        private readonly Element owner;

        public Vector3 Translation { get; set; }
        public Quaternion Rotation { get; set; } = Quaternion.Identity;
        public Vector3 Scale { get; set; } = Vector3.One;

        internal Transform(Element owner)
        {
            this.owner = owner;
        }

        public Matrix Matrix
        {
            get { return Matrix.CreateScale(Scale) * Matrix.CreateFromQuaternion(Rotation) * Matrix.CreateTranslation(Translation); }
            set
            {
                value.Decompose(out Vector3 scale, out Quaternion rotation, out Vector3 translation);
                Scale = scale;
                Rotation = rotation;
                Translation = translation;
            }
        }

        public Matrix WorldMatrix
        {
            get { return owner.Parent == null ? Matrix : Matrix * owner.Parent.Transform.WorldMatrix; }
        }

        public Vector3 WorldTranslation { get { return WorldMatrix.Translation; } }
    }

    /// <summary>
    /// A node of a scene: a transform and children. Only visible elements draw.
    /// </summary>
    public class Element
    {
        private readonly List<Element> children = new List<Element>();

        public Element Parent { get; private set; }
        public Transform Transform { get; }
        public bool Visible { get; set; } = true;

        public Element()
        {
            Transform = new Transform(this);
        }

        public void addChild(Element child)
        {
            child.Parent = this;
            children.Add(child);
        }

        /// <summary>
        /// Hidden elements update too (an item may show itself again); they just draw nothing.
        /// </summary>
        public void Update()
        {
            DoUpdate();
        }

        protected virtual void DoUpdate()
        {
            foreach (Element child in children.ToArray())
                child.Update();
        }

        internal virtual void Draw(List<string> screen)
        {
            if (!Visible)
                return;
            foreach (Element child in children)
                child.Draw(screen);
        }

        public virtual void Dispose()
        {
            foreach (Element child in children)
                child.Dispose();
            children.Clear();
        }
    }

    /// <summary>
    /// An element with meshes; drawn, it gives the texts of its text meshes.
    /// </summary>
    public class RenderItem : Element
    {
        private readonly List<Mesh> meshes = new List<Mesh>();

        public float Alpha { get; set; } = 1f;
        public Vector3 Diffuse { get; set; } = Vector3.One;
        public Vector3 Ambient { get; set; }

        public RenderItem()
        {
        }

        public RenderItem(Mesh mesh)
        {
            addMesh(mesh);
        }

        public Mesh Mesh { get { return meshes.Count > 0 ? meshes[0] : null; } }

        public void addMesh(Mesh mesh)
        {
            meshes.Add(mesh);
        }

        internal override void Draw(List<string> screen)
        {
            if (!Visible)
                return;
            foreach (Mesh mesh in meshes)
            {
                if (!string.IsNullOrEmpty(mesh.ScreenText))
                    screen.Add(mesh.ScreenText);
            }
            base.Draw(screen);
        }
    }

    public static class GameMath
    {
        public static Random Random { get; set; } = new Random();

        public static float NextFloat(this Random random)
        {
            return (float)random.NextDouble();
        }

        public static float NextFloat(this Random random, float max)
        {
            return random.NextFloat() * max;
        }

        public static float NextFloat(this Random random, float min, float max)
        {
            return min + random.NextFloat() * (max - min);
        }

        public static float Clamp(float min, float max, float value)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        public static float Interpolate(this float from, float to, float amount)
        {
            return from + (to - from) * amount;
        }

        /// <summary>
        /// Keeps factor of the current value and takes the rest from the target.
        /// </summary>
        public static float Damping(float current, float target, float factor)
        {
            return target + (current - target) * factor;
        }

        public static float AngleDamping(float current, float target, float factor)
        {
            return target + MathHelper.WrapAngle(current - target) * factor;
        }

        /// <summary>
        /// Moves current toward target by at most step.
        /// </summary>
        public static float Approximate(float current, float target, float step)
        {
            return current < target ? Math.Min(target, current + step) : Math.Max(target, current - step);
        }

        public static float VectorAngle(Vector2 vector)
        {
            return (float)Math.Atan2(vector.Y, vector.X);
        }

        public static Vector3 RGBToVector(int r, int g, int b)
        {
            return new Vector3(r, g, b) / 255f;
        }

        public static StringBuilder AppendNumber(this StringBuilder builder, float number)
        {
            return builder.Append((int)Math.Round(number));
        }

        /// <summary>
        /// Splits a layout into parts; Y grows upward and a layout's position is its centre.
        /// </summary>
        public static class Layout2D
        {
            public static void InsideBorderLayout(LayoutData layout, float border, out LayoutData inside)
            {
                inside = new LayoutData(layout.position, layout.size - new Vector2(2 * border));
            }

            public static void VerticalFixedFloatLayout(LayoutData layout, float fixedHeight, float spacing, out LayoutData top, out LayoutData bottom)
            {
                top = Band(layout, layout.size.Y / 2 - fixedHeight / 2, fixedHeight);
                float rest = layout.size.Y - fixedHeight - spacing;
                bottom = Band(layout, rest / 2 - layout.size.Y / 2, rest);
            }

            public static void VerticalFloatFixedLayout(LayoutData layout, float fixedHeight, float spacing, out LayoutData bottom, out LayoutData top)
            {
                bottom = Band(layout, fixedHeight / 2 - layout.size.Y / 2, fixedHeight);
                float rest = layout.size.Y - fixedHeight - spacing;
                top = Band(layout, layout.size.Y / 2 - rest / 2, rest);
            }

            public static void VerticalRelativeSizeLayout(LayoutData layout, float topShare, float spacing, out LayoutData top, out LayoutData bottom)
            {
                VerticalFixedFloatLayout(layout, (layout.size.Y - spacing) * topShare, spacing, out top, out bottom);
            }

            public static void HorizontalFixedFloatLayout(LayoutData layout, float fixedWidth, float spacing, out LayoutData left, out LayoutData right)
            {
                float rest = layout.size.X - fixedWidth - spacing;
                left = new LayoutData(layout.position + new Vector2(fixedWidth / 2 - layout.size.X / 2, 0), new Vector2(fixedWidth, layout.size.Y));
                right = new LayoutData(layout.position + new Vector2(layout.size.X / 2 - rest / 2, 0), new Vector2(rest, layout.size.Y));
            }

            /// <summary>
            /// Cell index of a grid of columns by rows, counted along the rows from the top.
            /// </summary>
            public static void GridLayout(LayoutData layout, int columns, int rows, float spacing, int index, out LayoutData cell)
            {
                Vector2 size = new Vector2((layout.size.X - spacing * (columns - 1)) / columns, (layout.size.Y - spacing * (rows - 1)) / rows);
                int column = index % columns, row = index / columns;
                cell = new LayoutData(layout.TopLeft + new Vector2(column * (size.X + spacing) + size.X / 2, -row * (size.Y + spacing) - size.Y / 2), size);
            }

            private static LayoutData Band(LayoutData layout, float centreY, float height)
            {
                return new LayoutData(layout.position + new Vector2(0, centreY), new Vector2(layout.size.X, height));
            }
        }
    }
}

namespace Quasar.Global.Layout2D
{
    public struct LayoutData
    {
        public Vector2 position;
        public Vector2 size;

        public LayoutData(Vector2 position, Vector2 size)
        {
            this.position = position;
            this.size = size;
        }

        public Vector2 TopLeft { get { return position + new Vector2(-size.X, size.Y) / 2; } }
        public Vector2 BottomLeft { get { return position - size / 2; } }
        public Vector2 Right { get { return position + new Vector2(size.X / 2, 0); } }
    }
}
