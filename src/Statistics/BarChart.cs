using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;

namespace Mutanimalz.Statistics
{
    /// <summary>
    /// Step-style chart: each bar runs from its start point to the next bar's X and down to the
    /// bottom of the chart.
    /// </summary>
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
                BoundingBox2D b = new BoundingBox2D();

                b.Min = TranslatePoint(Bars[i].StartPoint);

                // Bars whose top lies at or below the chart bottom have no height and are skipped.
                if (b.Min.Y < rec.Y + rec.Height)
                {
                    // The last bar extends to the right edge of the chart.
                    if (i < Bars.Count - 1)
                        b.Max = TranslatePoint(new Vector2(Bars[i + 1].StartPoint.X, 0));
                    else
                        b.Max.X = rec.X + rec.Width;

                    b.Max.Y = rec.Y + rec.Height;

                    Rectangle r = ToRectangle(b);
                    // Shifting one pixel right leaves a gap between neighbouring bars.
                    r.X += 1;

                    spriteBatch.Draw(TextureHelper.WhitePixel, r, Bars[i].Color);
                }
            }
        }

        private Rectangle ToRectangle(BoundingBox2D b)
        {
            return new Rectangle((int)b.Min.X, (int)b.Min.Y, (int)b.Max.X - (int)b.Min.X, (int)b.Max.Y - (int)b.Min.Y);
        }

        #endregion
    }
}
