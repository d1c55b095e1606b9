using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework.TileMapFramework
{
    /// <summary>
    /// A grid of cells, each showing one of the map's tile definitions or nothing.
    /// </summary>
    public class TileMap
    {
        private readonly Tile[,] _cells;

        /// <summary>
        /// The tile definitions the cells show.
        /// </summary>
        public Tile[] Tiles { get; private set; }

        /// <summary>
        /// The size of a cell in pixels.
        /// </summary>
        public TileVector TileSize { get; private set; }

        /// <summary>
        /// The offset at which the map is drawn, added to the position given to Draw.
        /// </summary>
        public Vector2 Position { get; set; }

        public LoopMode LoopMode { get; set; }

        public TileMap(Tile[] tiles, int width, int height, TileVector tileSize)
        {
            Tiles = tiles;
            TileSize = tileSize;
            _cells = new Tile[width, height];
        }

        /// <summary>
        /// The tile of a cell; null for an empty cell or one outside the map.
        /// </summary>
        public Tile this[int x, int y]
        {
            get
            {
                bool inside = x >= 0 && y >= 0 && x < _cells.GetLength(0) && y < _cells.GetLength(1);
                return inside ? _cells[x, y] : null;
            }
            set
            {
                _cells[x, y] = value;
            }
        }

        public Tile this[TileVector cell]
        {
            get { return this[cell.X, cell.Y]; }
        }

        /// <summary>
        /// Tiles hold no time-based state; the layer calls this every frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Draws the cells that fall inside bounds, with the map's top-left corner at position +
        /// Position. Along a looping axis the map repeats to fill bounds.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 position, Rectangle bounds, Color color)
        {
            Vector2 origin = position + Position;
            TileVector min = TileVector.FromVector(new Vector2(bounds.Left, bounds.Top) - origin, TileSize, RoundMode.Floor);
            TileVector max = TileVector.FromVector(new Vector2(bounds.Right, bounds.Bottom) - origin, TileSize, RoundMode.Ceiling);
            bool loopX = LoopMode == LoopMode.X || LoopMode == LoopMode.XY;
            bool loopY = LoopMode == LoopMode.Y || LoopMode == LoopMode.XY;

            for (int y = min.Y; y < max.Y; y++)
            {
                for (int x = min.X; x < max.X; x++)
                {
                    Tile tile = this[loopX ? Wrap(x, _cells.GetLength(0)) : x, loopY ? Wrap(y, _cells.GetLength(1)) : y];

                    if (tile != null && tile.Texture != null)
                    {
                        spriteBatch.Draw(tile.Texture, origin + TileVector.ToVector(new TileVector(x, y), TileSize), tile.Rectangle, color);
                    }
                }
            }
        }

        private static int Wrap(int i, int size)
        {
            return (i % size + size) % size;
        }
    }
}
