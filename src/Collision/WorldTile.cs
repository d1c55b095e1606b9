/*
 * Extends the tile-map Tile with collision boxes, either given explicitly or flagged for automatic
 * generation.
 */
using Bismuth.Framework.TileMapFramework;
using Bismuth.Framework.Mathematics;

namespace Mutanimalz.Collision
{
    public class WorldTile : Tile
    {
        public bool AutoGenerateBoundingBoxes { get; set; }
        public BoundingBox2D[] BoundingBoxes { get; set; }

        public WorldTile() { }
    }
}
