using System.Xml.Serialization;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.TileMapFramework;
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Assets
{
    /// <summary>
    /// A tile definition of a TileMapAsset. Its Load builds the Tile with its BoundingBox; the
    /// tile map then gives every loaded tile its TileType, Rectangle and the map's texture.
    /// </summary>
    public class TileAsset : XmlAsset
    {
        /// <summary>
        /// The character that stands for the tile in the map's rows.
        /// </summary>
        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public TileType TileType { get; set; }

        /// <summary>
        /// The source rectangle in the map's texture.
        /// </summary>
        public Rectangle Rectangle { get; set; }

        /// <summary>
        /// The colliding box relative to the cell; left out, it covers the whole cell.
        /// </summary>
        public BoundingBox2D BoundingBox { get; set; }

        public override object Load(XmlContentManager content)
        {
            return new Tile { BoundingBox = BoundingBox };
        }
    }
}
