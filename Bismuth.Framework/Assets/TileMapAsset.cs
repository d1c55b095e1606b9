/*
 * Turns a text map into a TileMap. Each tile definition is built once and stored under the first
 * character of its Key. Each row character that matches a key then places that same shared Tile
 * object in its cell.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.TileMapFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework.Assets
{
    /// <summary>
    /// A tile map: its tile definitions and one text row per row of cells, one character per
    /// cell; a character that is no tile's Key (such as '.') leaves the cell empty. The width is
    /// that of the longest row.
    /// </summary>
    public class TileMapAsset : XmlAsset
    {
        /// <summary>
        /// Both lists are exposed only through getters, so XmlSerializer fills them by adding to
        /// these existing lists.
        /// </summary>
        private List<TileAsset> _tiles = new List<TileAsset>();
        private List<string> _rows = new List<string>();

        /// <summary>
        /// The texture all tiles are cut from; optional.
        /// </summary>
        [XmlAttribute]
        public string TextureAssetName { get; set; }

        [XmlAttribute]
        public LoopMode LoopMode { get; set; }

        public TileVector TileSize { get; set; }

        public Vector2 Position { get; set; }

        [XmlArrayItem("Tile")]
        public List<TileAsset> Tiles
        {
            get { return _tiles; }
        }

        [XmlArrayItem("Row")]
        public List<string> Rows
        {
            get { return _rows; }
        }

        public override object Load(XmlContentManager content)
        {
            Texture2D texture = string.IsNullOrEmpty(TextureAssetName) ? null : content.Load<Texture2D>(TextureAssetName);
            Dictionary<char, Tile> tilesByKey = new Dictionary<char, Tile>();
            Tile[] tiles = new Tile[_tiles.Count];

            for (int i = 0; i < tiles.Length; i++)
            {
                TileAsset asset = _tiles[i];
                Tile tile = (Tile)asset.Load(content);
                tile.TileType = asset.TileType;
                tile.Rectangle = asset.Rectangle;
                tile.Texture = texture;

                // A BoundingBox left out of the XML stays the zero box, whose Min equals Max. Any
                // box of zero size is replaced by one from the origin to one cell of TileSize.
                if (tile.BoundingBox.Min == tile.BoundingBox.Max)
                {
                    tile.BoundingBox = new BoundingBox2D(Vector2.Zero, TileVector.ToVector(new TileVector(1, 1), TileSize));
                }

                tiles[i] = tile;
                // Only the first character of Key counts. An empty Key throws, and two tiles with
                // the same first character make Dictionary.Add throw ArgumentException.
                tilesByKey.Add(asset.Key[0], tile);
            }

            // Rows must hold at least one row, since Max throws on an empty list. Rows shorter
            // than the longest leave their trailing cells empty.
            TileMap tileMap = new TileMap(tiles, _rows.Max(r => r.Length), _rows.Count, TileSize);
            tileMap.Position = Position;
            tileMap.LoopMode = LoopMode;

            for (int y = 0; y < _rows.Count; y++)
            {
                for (int x = 0; x < _rows[y].Length; x++)
                {
                    Tile tile;

                    if (tilesByKey.TryGetValue(_rows[y][x], out tile))
                    {
                        tileMap[x, y] = tile;
                    }
                }
            }

            return tileMap;
        }
    }
}
