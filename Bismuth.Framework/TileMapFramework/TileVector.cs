using System;
using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.TileMapFramework
{
    /// <summary>
    /// A cell of a tile map, or a tile size in pixels.
    /// </summary>
    public struct TileVector
    {
        public int X;
        public int Y;

        public TileVector(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The cell that covers the point.
        /// </summary>
        public static TileVector FromVector(Vector2 vector, TileVector tileSize)
        {
            return FromVector(vector, tileSize, RoundMode.Floor);
        }

        public static TileVector FromVector(Vector2 vector, TileVector tileSize, RoundMode roundMode)
        {
            Func<double, double> round = roundMode == RoundMode.Floor ? Math.Floor : Math.Ceiling;
            return new TileVector((int)round(vector.X / tileSize.X), (int)round(vector.Y / tileSize.Y));
        }

        /// <summary>
        /// The top-left corner of the cell.
        /// </summary>
        public static Vector2 ToVector(TileVector cell, TileVector tileSize)
        {
            return new Vector2(cell.X * tileSize.X, cell.Y * tileSize.Y);
        }
    }
}
