using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Physics;
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.TileMapFramework
{
    /// <summary>
    /// Stops bodies at the colliding tiles (Solid, Block, Platform) of a tile map. Bodies and
    /// tile boxes share the map's pixel space: cell (x, y) starts at (x, y) * TileSize.
    /// </summary>
    public class TileMapCollisionSpace
    {
        /// <summary>
        /// Boxes that only touch, or overlap by less than this after a snap, do not collide.
        /// </summary>
        private const float Tolerance = 0.001f;

        public TileMap TileMap { get; set; }

        public TileMapCollisionSpace(TileMap tileMap)
        {
            TileMap = tileMap;
        }

        /// <summary>
        /// Whether the body's box overlaps a colliding tile. No hook is called.
        /// </summary>
        public bool CheckCollision(Body body)
        {
            if (TileMap == null)
            {
                return false;
            }

            BoundingBox2D box = body.BoundingBox + body.Position;
            TileVector min = TileVector.FromVector(box.Min, TileMap.TileSize, RoundMode.Floor);
            TileVector max = TileVector.FromVector(box.Max, TileMap.TileSize, RoundMode.Ceiling);

            for (int y = min.Y; y <= max.Y; y++)
            {
                for (int x = min.X; x <= max.X; x++)
                {
                    Tile tile = TileMap[x, y];

                    if (Collides(tile) && Overlaps(box, GetBox(tile, new TileVector(x, y))))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves the body's last move against the tiles: first along X from PreviousPosition
        /// with Y held at its previous value, then along Y. Each colliding tile the moving box runs
        /// into, nearest first, goes to HandleCollisionX/Y; when that returns true the body is put
        /// against the tile's near side. A body that did not move along an axis is left alone on it.
        /// </summary>
        public void DoCollisions(Body body)
        {
            if (TileMap == null || !body.IsEnabled)
            {
                return;
            }

            Resolve(body, body.PreviousPosition, new Vector2(body.Position.X, body.PreviousPosition.Y), true);
            Resolve(body, new Vector2(body.Position.X, body.PreviousPosition.Y), body.Position, false);
        }

        /// <summary>
        /// Called for a colliding tile the body ran into along X; true stops the body at the tile,
        /// false lets it pass. By default the body stops and loses its X velocity.
        /// </summary>
        protected virtual bool HandleCollisionX(Body body, Tile tile, TileVector cell)
        {
            body.Velocity.X = 0;
            return true;
        }

        /// <summary>
        /// As HandleCollisionX, along Y.
        /// </summary>
        protected virtual bool HandleCollisionY(Body body, Tile tile, TileVector cell)
        {
            body.Velocity.Y = 0;
            return true;
        }

        private void Resolve(Body body, Vector2 start, Vector2 end, bool horizontal)
        {
            float move = horizontal ? end.X - start.X : end.Y - start.Y;

            if (move == 0)
            {
                return;
            }

            BoundingBox2D box = body.BoundingBox + end;
            BoundingBox2D previous = body.BoundingBox + start;

            // The box reaches back to where its leading side started, so a fast body cannot skip
            // a tile.
            if (move > 0)
            {
                box.Min = Vector2.Min(box.Min, previous.Max);
            }
            else
            {
                box.Max = Vector2.Max(box.Max, previous.Min);
            }

            TileVector min = TileVector.FromVector(box.Min, TileMap.TileSize, RoundMode.Floor);
            TileVector max = TileVector.FromVector(box.Max, TileMap.TileSize, RoundMode.Ceiling);
            int step = move > 0 ? 1 : -1;
            int first = horizontal ? min.X : min.Y;
            int last = horizontal ? max.X : max.Y;

            if (move < 0)
            {
                int swap = first;
                first = last;
                last = swap;
            }

            // Rows (or columns) are visited in the direction of the move, so the nearest tile
            // stops the body and the tiles behind it no longer overlap.
            for (int i = first; i != last + step; i += step)
            {
                for (int j = horizontal ? min.Y : min.X; j <= (horizontal ? max.Y : max.X); j++)
                {
                    TileVector cell = horizontal ? new TileVector(i, j) : new TileVector(j, i);
                    Tile tile = TileMap[cell];

                    if (!Collides(tile))
                    {
                        continue;
                    }

                    BoundingBox2D tileBox = GetBox(tile, cell);

                    if (!Overlaps(box, tileBox) || !(horizontal ? HandleCollisionX(body, tile, cell) : HandleCollisionY(body, tile, cell)))
                    {
                        continue;
                    }

                    if (horizontal)
                    {
                        body.Position.X = move > 0 ? tileBox.Min.X - body.BoundingBox.Max.X : tileBox.Max.X - body.BoundingBox.Min.X;
                        box = body.BoundingBox + new Vector2(body.Position.X, end.Y);
                    }
                    else
                    {
                        body.Position.Y = move > 0 ? tileBox.Min.Y - body.BoundingBox.Max.Y : tileBox.Max.Y - body.BoundingBox.Min.Y;
                        box = body.BoundingBox + body.Position;
                    }
                }
            }
        }

        private BoundingBox2D GetBox(Tile tile, TileVector cell)
        {
            return tile.BoundingBox + TileVector.ToVector(cell, TileMap.TileSize);
        }

        private static bool Collides(Tile tile)
        {
            return tile != null && (tile.TileType == TileType.Solid || tile.TileType == TileType.Block || tile.TileType == TileType.Platform);
        }

        private static bool Overlaps(BoundingBox2D a, BoundingBox2D b)
        {
            return a.Min.X < b.Max.X - Tolerance && b.Min.X < a.Max.X - Tolerance && a.Min.Y < b.Max.Y - Tolerance && b.Min.Y < a.Max.Y - Tolerance;
        }
    }
}
