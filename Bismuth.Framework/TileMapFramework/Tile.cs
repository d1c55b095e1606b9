using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework.TileMapFramework
{
    /// <summary>
    /// A tile definition, shared by every cell that shows it.
    /// </summary>
    public class Tile
    {
        public TileType TileType { get; set; }
        /// <summary>
        /// The colliding box, relative to the cell's top-left corner.
        /// </summary>
        public BoundingBox2D BoundingBox { get; set; }
        public Texture2D Texture { get; set; }
        /// <summary>
        /// The source rectangle in Texture.
        /// </summary>
        public Rectangle Rectangle { get; set; }
    }
}
