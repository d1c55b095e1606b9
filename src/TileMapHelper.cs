/*
 * Tile-map helpers for a line-of-sight test and for drawing a sprite only where it overlaps tiles.
 * IsLineOfSight moves both points into map space, walks the columns the segment covers and, in
 * each one, the rows the line crosses, and fails at the first Solid tile. Draw converts an
 * animation frame or texture region to world space. For each overlapped tile it draws only the
 * parts of the sprite inside the tile's collision boxes, or inside the tile box for non-air tiles
 * without boxes. When PB is set, each drawn part is also outlined through a 2× scale and 100,100
 * offset.
 */
using System;
using System.Linq;
using Bismuth.Framework;
using Microsoft.Xna.Framework;
using Bismuth.Framework.TileMapFramework;
using Bismuth.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Mutanimalz.Collision;

namespace Mutanimalz
{
    public static class TileMapHelper
    {
        /// <summary>
        /// Optional debug batch; when it is null, no outlines are drawn.
        /// </summary>
        public static PrimitiveBatch PB { get; set; }

        public static bool IsLineOfSight(TileMap tileMap, Vector2 a, Vector2 b)
        {
            // Both points are made relative to the map so they line up with tile indices.
            a -= tileMap.Position;
            b -= tileMap.Position;

            // Floor for the low corner and Ceiling for the high corner so the tile range covers
            // both endpoints.
            TileVector min = TileVector.FromVector(Min(a, b), tileMap.TileSize, RoundMode.Floor);
            TileVector max = TileVector.FromVector(Max(a, b), tileMap.TileSize, RoundMode.Ceiling);

            Line line = new Line(a, b);

            // A vertical segment has no slope: it keeps to its own column, over every row of the
            // span.
            if (a.X == b.X)
                max.X = min.X;

            for (int i = min.X; i <= max.X; i++)
            {
                // Line Y at the column's left and right edges, turned into row numbers. With
                // 16-pixel tiles, column 2 is evaluated at x = 32 and x = 48.
                int y1 = (int)line.GetY(i * tileMap.TileSize.X) / tileMap.TileSize.X;
                int y2 = (int)line.GetY((i + 1) * tileMap.TileSize.X) / tileMap.TileSize.X;

                if (a.X == b.X)
                {
                    y1 = min.Y;
                    y2 = max.Y;
                }

                // Rows are clamped to the endpoints' span so the line is not tested past its ends.
                int minY = Math.Max(Math.Min(y1, y2), min.Y);
                int maxY = Math.Min(Math.Max(y1, y2), max.Y);

                for (int j = minY; j <= maxY; j++)
                {
                    // A null tile counts as open.
                    Tile tile = tileMap[i, j];

                    if (tile != null && tile.TileType == TileType.Solid)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private struct Line
        {
            private float _slope;
            private float _height;

            public Line(Vector2 a, Vector2 b)
            {
                // A vertical segment (equal X) divides by zero here and gives an infinite or NaN
                // slope, which IsLineOfSight does not use.
                _slope = (b.Y - a.Y) / (b.X - a.X);
                // Y-intercept of the line at x = 0.
                _height = a.Y - (_slope * a.X);
            }

            public float GetY(float x)
            {
                return _slope * x + _height;
            }
        }

        #region new methods....

        public static void Draw(GameTime gameTime, SpriteBatch spriteBatch, TileMap tileMap, Animation animation, Vector2 position, Color color)
        {
            // Source rectangle and combined origin of the current frame.
            Rectangle rec = animation.Frames[animation.FrameIndex].Rectangle;
            Vector2 origin = animation.Origin + animation.Frames[animation.FrameIndex].Origin;

            // The frame's source rectangle, in texture coordinates, becomes the clip box.
            BoundingBox2D bb = new BoundingBox2D(rec.X, rec.Y, rec.X + rec.Width, rec.Y + rec.Height);

            Draw(gameTime, spriteBatch, tileMap, animation.Texture, position, bb, origin, color);
        }

        public static void Draw(GameTime gameTime, SpriteBatch spriteBatch, TileMap tileMap, Texture2D texture, Vector2 position, BoundingBox2D? clipBox, Vector2 origin, Color color)
        {
            // Used only for the PB debug outlines.
            Matrix mat = Matrix.CreateScale(2) * Matrix.CreateTranslation(100, 100, 0);


            BoundingBox2D clip;

            if (clipBox == null)
            {
                clip = new BoundingBox2D(Vector2.Zero, new Vector2(texture.Width, texture.Height));
            }
            else
            {
                clip = (BoundingBox2D)clipBox;
                // Example: clip (32,0)-(48,16), position (100,50), origin (8,8). Position becomes
                // (60,42) after this line and the next, and clip becomes (92,42)-(108,58) after
                // the shift below.
                position -= clip.Min;
            }

            position -= origin;

            // clip is now the world rectangle the sprite covers, and position is where texel (0,0)
            // of the texture would lie.
            clip += position;

            TileVector min = TileVector.FromVector(clip.Min, tileMap.TileSize, RoundMode.Floor);
            TileVector max = TileVector.FromVector(clip.Max, tileMap.TileSize, RoundMode.Ceiling);

            for (int x = min.X; x <= max.X; x++)
            {
                for (int y = min.Y; y <= max.Y; y++)
                {
                    TileVector v = new TileVector(x, y);

                    Tile tile = tileMap[v];

                    if (tile != null)
                    {
                        bool drawnByBoxes = false;

                        if (tile is WorldTile)
                        {
                            WorldTile worldTile = (WorldTile)tile;

                            if (worldTile.BoundingBoxes != null)
                            {
                                Vector2 vector = TileVector.ToVector(v, tileMap.TileSize);

                                for (int i = 0; i < worldTile.BoundingBoxes.Length; i++)
                                {
                                    // Tile boxes are local to the tile, so they are moved to the
                                    // tile's world corner.
                                    BoundingBox2D boundingBox = vector + worldTile.BoundingBoxes[i];

                                    if (boundingBox.Intersects(clip))
                                    {
                                        BoundingBox2D intersection = boundingBox.Intersection(clip);

                                        // Subtracting position turns the world-space overlap back
                                        // into a texture source rectangle, which is drawn at its
                                        // world position.
                                        Rectangle rec = (intersection - position).ToRectangle();

                                        if (PB != null)
                                        {
                                            PB.DrawRectangle(rec, Color.Red * 0.5f, Color.Black, mat);
                                        }

                                        spriteBatch.Draw(texture, intersection.Min, rec, color);
                                    }
                                }

                                // Once a tile has boxes, the whole-tile path is skipped, even when
                                // no box overlapped.
                                drawnByBoxes = true;
                            }
                        }

                        // Air tiles without boxes draw nothing.
                        if (tile.TileType != TileType.Air && !drawnByBoxes)
                        {
                            Vector2 vector = TileVector.ToVector(v, tileMap.TileSize);

                            BoundingBox2D boundingBox = vector + tile.BoundingBox;

                            // The ceiling-rounded range reaches one tile past the clip box, which
                            // such a tile does not overlap.
                            if (!boundingBox.Intersects(clip))
                                continue;

                            BoundingBox2D intersection = boundingBox.Intersection(clip);

                            Rectangle rec = (intersection - position).ToRectangle();

                            if (PB != null)
                            {
                                PB.DrawRectangle(rec, Color.Blue * 0.5f, Color.Transparent, mat);
                            }

                            spriteBatch.Draw(texture, intersection.Min, rec, color);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Component-wise minimum: (3,9) and (7,2) give (3,2).
        /// </summary>
        private static Vector2 Min(Vector2 a, Vector2 b)
        {
            return new Vector2(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y));
        }

        /// <summary>
        /// Component-wise maximum: (3,9) and (7,2) give (7,9).
        /// </summary>
        private static Vector2 Max(Vector2 a, Vector2 b)
        {
            return new Vector2(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
        }

        #endregion
    }
}
