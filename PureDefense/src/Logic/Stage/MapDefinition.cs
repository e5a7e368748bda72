using Microsoft.Xna.Framework;

namespace PureDefense.Logic.Stage
{
    /// <summary>
    /// A level's map as the data file gives it: what each cell holds, indexed [x, y].
    /// </summary>
    class MapDefinition
    {
        public enum TileContents
        {
            Empty = 0, // the buildable cell
            Walkable,
            Base,
            CarePackage, // a helipad, where care packages land
            Water,
            Decoration
        }

        private Point size;
        private TileContents[,] contents;

        public Point Size
        {
            get { return size; }
        }

        public TileContents[,] Contents
        {
            get { return contents; }
        }

        public MapDefinition(TileContents[,] contents)
        {
            this.contents = contents;
            this.size = new Point(contents.GetLength(0), contents.GetLength(1));
        }
    }
}
