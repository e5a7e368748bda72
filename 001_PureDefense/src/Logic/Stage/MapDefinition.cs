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

        public Point Size { get; private set; }
        public TileContents[,] Contents { get; private set; }

        public MapDefinition(TileContents[,] contents)
        {
            this.Contents = contents;
            this.Size = new Point(contents.GetLength(0), contents.GetLength(1));
        }
    }
}
