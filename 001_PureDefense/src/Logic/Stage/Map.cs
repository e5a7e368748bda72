using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.Global;

namespace PureDefense.Logic.Stage
{
    /// <summary>
    /// The battlefield of a stage: its definition, the turrets and care packages on it, and each
    /// road cell's number of steps to the nearest base, which ground enemies follow. Public cells
    /// are Vector2 cell indices, as Player.CurrentCell.
    /// </summary>
    class Map
    {
        private static readonly Point[] directions = { new Point(1, 0), new Point(-1, 0), new Point(0, 1), new Point(0, -1) };

        private Turret[,] turrets;
        // Steps to the nearest base along the road; -1 off the road.
        private int[,] distances;
        private List<Point> helipads = new List<Point>();
        private Dictionary<Point, CarePackages> carePackages = new Dictionary<Point, CarePackages>();

        public MapDefinition Definition { get; private set; }

        public Point Size
        {
            get { return Definition.Size; }
        }

        // Walkable cells on the map's border, where enemies enter.
        internal List<Point> Gates { get; private set; }
        internal List<Point> Bases { get; private set; }

        internal Map(MapDefinition definition)
        {
            this.Definition = definition;
            turrets = new Turret[Size.X, Size.Y];
            distances = new int[Size.X, Size.Y];
            Gates = new List<Point>();
            Bases = new List<Point>();

            Queue<Point> open = new Queue<Point>();
            for (int x = 0; x < Size.X; x++)
            {
                for (int y = 0; y < Size.Y; y++)
                {
                    Point cell = new Point(x, y);
                    distances[x, y] = -1;
                    switch (definition.Contents[x, y])
                    {
                        case MapDefinition.TileContents.Base:
                            Bases.Add(cell);
                            distances[x, y] = 0;
                            open.Enqueue(cell);
                            break;
                        case MapDefinition.TileContents.Walkable:
                            if (x == 0 || y == 0 || x == Size.X - 1 || y == Size.Y - 1)
                                Gates.Add(cell);
                            break;
                        case MapDefinition.TileContents.CarePackage:
                            helipads.Add(cell);
                            break;
                    }
                }
            }

            // Breadth-first from every base at once, so each road cell gets its shortest way.
            while (open.Count > 0)
            {
                Point cell = open.Dequeue();
                foreach (Point d in directions)
                {
                    Point next = new Point(cell.X + d.X, cell.Y + d.Y);
                    if (IsInside(next) && distances[next.X, next.Y] < 0 && definition.Contents[next.X, next.Y] == MapDefinition.TileContents.Walkable)
                    {
                        distances[next.X, next.Y] = distances[cell.X, cell.Y] + 1;
                        open.Enqueue(next);
                    }
                }
            }
        }

        internal bool IsInside(Point cell)
        {
            return cell.X >= 0 && cell.Y >= 0 && cell.X < Size.X && cell.Y < Size.Y;
        }

        #region Road
        // Steps along the road from the cell to the nearest base (0 on a base).
        internal int Distance(Point cell)
        {
            return distances[cell.X, cell.Y];
        }

        // The neighbouring road cell one step nearer a base.
        internal Point NextCell(Point cell)
        {
            foreach (Point d in directions)
            {
                Point next = new Point(cell.X + d.X, cell.Y + d.Y);
                if (IsInside(next) && distances[next.X, next.Y] == distances[cell.X, cell.Y] - 1)
                    return next;
            }
            return cell;
        }
        #endregion

        #region Turrets
        public Turret GetTurret(Vector2 cell)
        {
            return turrets[(int)cell.X, (int)cell.Y];
        }

        internal void SetTurret(Vector2 cell, Turret turret)
        {
            turrets[(int)cell.X, (int)cell.Y] = turret;
        }
        #endregion

        #region Care packages
        // The package on the cell, or CarePackages.Count for none.
        internal CarePackages GetCarePackage(Vector2 cell)
        {
            CarePackages package;
            return carePackages.TryGetValue(new Point((int)cell.X, (int)cell.Y), out package) ? package : CarePackages.Count;
        }

        // Puts a package on the cell; CarePackages.Count clears it.
        internal void SetCarePackage(Vector2 cell, CarePackages package)
        {
            Point p = new Point((int)cell.X, (int)cell.Y);
            if (package == CarePackages.Count)
                carePackages.Remove(p);
            else
                carePackages[p] = package;
        }

        // Lands a package of a random kind on a free helipad, if there is one.
        internal void DropCarePackage()
        {
            List<Point> free = helipads.FindAll(h => !carePackages.ContainsKey(h));
            if (free.Count > 0)
                carePackages[free[GameMath.Random.Next(free.Count)]] = (CarePackages)GameMath.Random.Next((int)CarePackages.Count);
        }
        #endregion
    }
}
