using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Quasar.Global;

namespace PureDefense.Logic.Stage
{
    /// <summary>
    /// The battlefield of a stage: its definition, the turrets and care packages on it, and each
    /// road cell's number of steps to the nearest base, which ground enemies follow. Turret and
    /// care package cells are Vector2 cell indices, as Player.CurrentCell; road cells are Points.
    /// </summary>
    class Map
    {
        private static readonly Point[] directions = { new Point(1, 0), new Point(-1, 0), new Point(0, 1), new Point(0, -1) };

        private Turret[,] turrets;
        /// <summary>
        /// Steps to the nearest base along the road; -1 off the road.
        /// </summary>
        private int[,] distances;
        private List<Point> helipads = new List<Point>();
        private Dictionary<Point, CarePackages> carePackages = new Dictionary<Point, CarePackages>();
        private MapDefinition definition;
        private List<Point> gates;
        private List<Point> bases;

        public MapDefinition Definition
        {
            get { return definition; }
        }

        public Point Size
        {
            get { return Definition.Size; }
        }

        /// <summary>
        /// Walkable cells on the map's border, where enemies enter.
        /// </summary>
        public List<Point> Gates
        {
            get { return gates; }
        }

        public List<Point> Bases
        {
            get { return bases; }
        }

        public Map(MapDefinition definition)
        {
            this.definition = definition;
            this.turrets = new Turret[Size.X, Size.Y];
            this.distances = new int[Size.X, Size.Y];
            this.gates = new List<Point>();
            this.bases = new List<Point>();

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

        private bool IsInside(Point cell)
        {
            return cell.X >= 0 && cell.Y >= 0 && cell.X < Size.X && cell.Y < Size.Y;
        }

        #region Road
        /// <summary>
        /// Steps along the road from the cell to the nearest base (0 on a base).
        /// </summary>
        public int Distance(Point cell)
        {
            return distances[cell.X, cell.Y];
        }

        /// <summary>
        /// The neighbouring road cell one step nearer a base.
        /// </summary>
        public Point NextCell(Point cell)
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

        public void SetTurret(Vector2 cell, Turret turret)
        {
            turrets[(int)cell.X, (int)cell.Y] = turret;
        }
        #endregion

        #region Care packages
        /// <summary>
        /// The package on the cell, or CarePackages.Count for none.
        /// </summary>
        public CarePackages GetCarePackage(Vector2 cell)
        {
            CarePackages package;
            return carePackages.TryGetValue(new Point((int)cell.X, (int)cell.Y), out package) ? package : CarePackages.Count;
        }

        /// <summary>
        /// Puts a package on the cell; CarePackages.Count clears it.
        /// </summary>
        public void SetCarePackage(Vector2 cell, CarePackages package)
        {
            Point p = new Point((int)cell.X, (int)cell.Y);
            if (package == CarePackages.Count)
                carePackages.Remove(p);
            else
                carePackages[p] = package;
        }

        /// <summary>
        /// Lands a package of a random kind on a free helipad, if there is one.
        /// </summary>
        public void DropCarePackage()
        {
            List<Point> free = new List<Point>();
            foreach (Point h in helipads)
            {
                if (!carePackages.ContainsKey(h))
                    free.Add(h);
            }
            if (free.Count > 0)
                carePackages[free[GameMath.Random.Next(free.Count)]] = (CarePackages)GameMath.Random.Next((int)CarePackages.Count);
        }
        #endregion
    }
}
