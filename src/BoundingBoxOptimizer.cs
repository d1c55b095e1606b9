using System.Collections.Generic;
using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz
{
    /// <summary>
    /// Builds a small set of collision boxes from a sprite's alpha channel. It starts with one box
    /// per opaque pixel and then merges neighbours.
    /// </summary>
    public class BoundingBoxOptimizer
    {
        /// <summary>
        /// Optimize by merge X
        /// </summary>
        private static void MergeX(BoundingBox2D[,] boxes)
        {
            // For each col
            for (int i = 0; i < boxes.GetLength(1); i++)
            {
                // lastIndex is the box that later boxes in the run grow into. A box is empty when
                // Max is zero, and pixel (0,0) can never have a zero Max.
                int lastIndex = 0;
                for (int j = 0; j < boxes.GetLength(0) - 1; j++)
                {
                    BoundingBox2D lastBox = boxes[lastIndex, i];
                    BoundingBox2D box = boxes[j + 1, i];

                    // Is not empty       // Minimum Y is the same       and Max Y is the same
                    if (lastBox.Max != Vector2.Zero && box.Max != Vector2.Zero && lastBox.Min.Y == box.Min.Y && lastBox.Max.Y == box.Max.Y)
                    {
                        // We merge
                        boxes[lastIndex, i].Max.X += 1.0f;
                        boxes[j + 1, i].Min = Vector2.Zero;
                        boxes[j + 1, i].Max = Vector2.Zero;
                    }
                    else
                    {
                        // Can't merge so we look next one
                        lastIndex = j + 1;
                    }
                }

            }
        }

        /// <summary>
        /// Optimize by merge Y
        /// </summary>
        private static void MergeY(BoundingBox2D[,] boxes)
        {
            // For each row
            for (int i = 0; i < boxes.GetLength(0); i++)
            {
                int lastIndex = 0;
                for (int j = 0; j < boxes.GetLength(1) - 1; j++)
                {
                    BoundingBox2D lastBox = boxes[i, lastIndex];
                    BoundingBox2D box = boxes[i, j + 1];

                    // Is not empty       // Minimum X is the same       and Max X is the same
                    if (lastBox.Max != Vector2.Zero && box.Max != Vector2.Zero && lastBox.Min.X == box.Min.X && lastBox.Max.X == box.Max.X)
                    {
                        // We merge
                        boxes[i, lastIndex].Max.Y += 1.0f;
                        boxes[i, j + 1].Min = Vector2.Zero;
                        boxes[i, j + 1].Max = Vector2.Zero;
                    }
                    else
                    {
                        // Can't merge so we look next one
                        lastIndex = j + 1;
                    }
                }

            }
        }

        /// <summary>
        /// Creates bounding boxes based on the alpha value in each pixel. 
        /// If the alpha value is greater than 0 then the pixel has a BoundingBox.
        /// </summary>
        private static BoundingBox2D[,] CreateBoxes(Color[] colors, Rectangle rectangle)
        {
            // Indexed [x, y], and default structs count as empty.
            BoundingBox2D[,] boxes = new BoundingBox2D[rectangle.Width, rectangle.Height];

            for (int i = 0; i < boxes.GetLength(0); i++)
            {
                for (int j = 0; j < boxes.GetLength(1); j++)
                {
                    // Colour data is row-major, so the index is x + y * width.
                    if (colors[i + j * rectangle.Width].A > 0)
                    {
                        boxes[i, j] = new BoundingBox2D(i, j, i + 1, j + 1);
                    }
                }
            }

            return boxes;
        }

        private static BoundingBox2D[] FlattenBoxes(BoundingBox2D[,] boxes)
        {
            List<BoundingBox2D> boundingBoxes = new List<BoundingBox2D>();

            for (int i = 0; i < boxes.GetLength(0); i++)
            {
                for (int j = 0; j < boxes.GetLength(1); j++)
                {
                    BoundingBox2D box = boxes[i, j];
                    if (box.Max != Vector2.Zero)
                    {
                        boundingBoxes.Add(box);
                    }
                }
            }

            return boundingBoxes.ToArray();
        }


        /// <summary>
        /// Tries both merge orders and keeps whichever gives fewer boxes; on a tie it keeps the
        /// Y-then-X result.
        /// </summary>
        public static BoundingBox2D[] MDJsAlgorithm(Texture2D texture, Rectangle rectangle)
        {
            Color[] colors = new Color[rectangle.Width * rectangle.Height];
            // Reads only the given rectangle of mip level 0. The colour array must be exactly
            // width * height long.
            texture.GetData<Color>(0, rectangle, colors, 0, rectangle.Width * rectangle.Height);
            BoundingBox2D[,] boxes = CreateBoxes(colors, rectangle);

            MergeX(boxes);
            MergeY(boxes);
            // Flatten and remove empty boxes
            BoundingBox2D[] xThenY = FlattenBoxes(boxes);


            // Swap optimize method

            boxes = CreateBoxes(colors, rectangle);

            MergeY(boxes);
            MergeX(boxes);
            // Flatten and remove empty boxes
            BoundingBox2D[] yThenX = FlattenBoxes(boxes);


            if (xThenY.Length < yThenX.Length)
            {
                return xThenY;
            }
            else
            {
                return yThenX;
            }
        }
    }
}
