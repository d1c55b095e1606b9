/*
 * Axis-aligned box math for collision and clipping: overlap tests, intersection, point
 * containment, rounding to a Rectangle and shifting by an offset.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Mathematics
{
    /// <summary>
    /// Axis-aligned box from Min to Max.
    /// </summary>
    public struct BoundingBox2D
    {
        public Vector2 Min;
        public Vector2 Max;

        public BoundingBox2D(Vector2 min, Vector2 max)
        {
            Min = min;
            Max = max;
        }

        public BoundingBox2D(float minX, float minY, float maxX, float maxY)
            : this(new Vector2(minX, minY), new Vector2(maxX, maxY))
        {
        }

        /// <summary>
        /// A square from (min, min) to (max, max).
        /// </summary>
        public BoundingBox2D(float min, float max)
            : this(min, min, max, max)
        {
        }

        public bool Intersects(BoundingBox2D other)
        {
            // The comparisons are strict, so boxes that only touch along an edge do not intersect;
            // Contains, by contrast, counts points on the edge.
            return Min.X < other.Max.X && other.Min.X < Max.X && Min.Y < other.Max.Y && other.Min.Y < Max.Y;
        }

        public BoundingBox2D Intersection(BoundingBox2D other)
        {
            // Example: (0,0)-(10,10) with (5,5)-(20,20) gives (5,5)-(10,10). Disjoint boxes give
            // Min above Max on some axis, so callers check the size.
            return new BoundingBox2D(Vector2.Max(Min, other.Min), Vector2.Min(Max, other.Max));
        }

        public bool Contains(Vector2 point)
        {
            return point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y;
        }

        public Vector2 Center()
        {
            return (Min + Max) / 2;
        }

        public Rectangle ToRectangle()
        {
            // Position and size are rounded separately: Min.X 0.4 and Max.X 10.6 give X 0 and
            // width 10, not 11.
            return new Rectangle((int)Math.Round(Min.X), (int)Math.Round(Min.Y), (int)Math.Round(Max.X - Min.X), (int)Math.Round(Max.Y - Min.Y));
        }

        public static BoundingBox2D operator +(BoundingBox2D box, Vector2 offset)
        {
            return new BoundingBox2D(box.Min + offset, box.Max + offset);
        }

        public static BoundingBox2D operator +(Vector2 offset, BoundingBox2D box)
        {
            return box + offset;
        }

        public static BoundingBox2D operator -(BoundingBox2D box, Vector2 offset)
        {
            return new BoundingBox2D(box.Min - offset, box.Max - offset);
        }
    }
}
