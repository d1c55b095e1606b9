/*
 * A step-style bar chart. Each bar spans from its own start X to the next bar's start X, and the
 * last bar reaches the chart's right edge. Vertically it runs from its translated start Y down to
 * the bottom of DestinationRectangle, and it is filled with its colour.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;

namespace Mutanimalz.Statistics
{
    public class BarChart : Chart
    {
        #region Static

        #endregion

        #region Fields

        public List<Bar> Bars = new List<Bar>();

        #endregion

        #region Properties

        #endregion

        #region Methods

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            Rectangle rec = DestinationRectangle;

            for (int i = 0; i < Bars.Count; i++)
            {
                BoundingBox2D box = new BoundingBox2D();

                box.Min = TranslatePoint(Bars[i].StartPoint);

                // Bars whose top is at or below the chart's bottom edge are skipped.
                if (box.Min.Y < rec.Y + rec.Height)
                {
                    if (i < Bars.Count - 1)
                        box.Max = TranslatePoint(new Vector2(Bars[i + 1].StartPoint.X, 0));
                    else
                        box.Max.X = rec.X + rec.Width;

                    box.Max.Y = rec.Y + rec.Height;

                    Rectangle rectangle = ToRectangle(box);
                    // Moved one pixel right; the width stays the same.
                    rectangle.X += 1;

                    spriteBatch.Draw(TextureHelper.WhitePixel, rectangle, Bars[i].Color);
                }
            }
        }

        private Rectangle ToRectangle(BoundingBox2D box)
        {
            // Each corner is truncated separately before the width and height are taken.
            return new Rectangle((int)box.Min.X, (int)box.Min.Y, (int)box.Max.X - (int)box.Min.X, (int)box.Max.Y - (int)box.Min.Y);
        }

        #endregion
    }
}
