using System.Xml.Serialization;
using Bismuth.Framework;
using Bismuth.Framework.Assets;
using Mutanimalz.Collision;

namespace Mutanimalz.Assets
{
    [XmlType("WorldTile")]
    public class WorldTileAsset : TileAsset
    {
        /// <summary>
        /// Gets or sets a value that determines whether the bounding boxes of the tile are generated from its texture.
        /// </summary>
        [XmlAttribute]
        public bool AutoGenerateBoundingBoxes { get; set; }

        /// <summary>
        /// Returns the real object represented by the asset.
        /// </summary>
        public override object Load(XmlContentManager content)
        {
            // Only the flag and the box are copied here. The generated boxes are filled in by
            // WorldLayerAsset.Load, which runs once the tile map has loaded.
            return new WorldTile { AutoGenerateBoundingBoxes = this.AutoGenerateBoundingBoxes, BoundingBox = base.BoundingBox };
        }
    }
}
