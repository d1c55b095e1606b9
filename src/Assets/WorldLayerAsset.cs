using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Bismuth.Framework;
using Bismuth.Framework.Assets;
using Bismuth.Framework.TileMapFramework;
using Mutanimalz.GameObjects;
using Mutanimalz.Collision;

namespace Mutanimalz.Assets
{
    /// <summary>
    /// Builds a WorldLayer from XML. Tile bounding boxes are generated after the tile map is
    /// loaded, and doodads are added last.
    /// </summary>
    [XmlType("WorldLayer")]
    public class WorldLayerAsset : XmlAsset
    {
        private List<DoodadAsset> _doodads = new List<DoodadAsset>();

        /// <summary>
        /// Gets or sets a value that determines whether the layer is the main layer.
        /// </summary>
        [XmlAttribute]
        public bool IsMainLayer { get; set; }
        /// <summary>
        /// Gets or sets the position of the layer.
        /// </summary>
        public Vector2 Position { get; set; }
        /// <summary>
        /// Gets or sets the velocity of the layer.
        /// </summary>
        public Vector2 Velocity { get; set; }
        /// <summary>
        /// Gets or sets the size of the layer.
        /// </summary>
        public Vector2 Size { get; set; }
        /// <summary>
        /// Gets or sets the loop mode of the layer.
        /// </summary>
        public LoopMode LoopMode { get; set; }
        /// <summary>
        /// Gets or sets the tilemap of the layer.
        /// </summary>
        public TileMapAsset TileMap { get; set; }
        /// <summary>
        /// Gets or sets the color of the layer.
        /// </summary>
        public Color Color { get; set; }
        /// <summary>
        /// Gets a list that contains the doodads.
        /// </summary>
        public List<DoodadAsset> Doodads
        {
            get { return _doodads; }
        }

        /// <summary>
        /// Returns the real object represented by the asset.
        /// </summary>
        public override object Load(XmlContentManager content)
        {
            WorldLayer layer = new WorldLayer();
            layer.IsMainLayer = this.IsMainLayer;
            layer.Position = this.Position;
            layer.Velocity = this.Velocity;
            layer.Size = this.Size;
            layer.LoopMode = this.LoopMode;
            // The XML colour holds straight alpha and is converted to premultiplied. For example,
            // (255, 0, 0, 128) becomes (128, 0, 0, 128).
            layer.Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(this.Color.R, this.Color.G, this.Color.B, this.Color.A);

            if (TileMap != null)
            {
                layer.TileMap = this.TileMap.Load(content) as TileMap;
            }

            // Box generation needs each tile's Texture and Rectangle, so it can only run after the
            // tile map has loaded. Tiles that are not WorldTile are left untouched.
            if (layer.TileMap != null)
            {
                foreach (Tile tile in layer.TileMap.Tiles)
                {
                    if (tile is WorldTile)
                    {
                        WorldTile worldTile = (WorldTile)tile;
                        if (worldTile.AutoGenerateBoundingBoxes)
                        {
                            worldTile.BoundingBoxes = BoundingBoxOptimizer.MDJsAlgorithm(worldTile.Texture, worldTile.Rectangle);
                        }
                    }
                }
            }

            foreach (DoodadAsset asset in Doodads)
            {
                // Each DoodadAsset must load as a Doodad, or this cast throws.
                Doodad doodad = (Doodad)asset.Load(content);
                layer.Doodads.Add(doodad);
            }
            return layer;
        }
    }
}
