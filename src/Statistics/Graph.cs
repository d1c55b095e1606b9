/*
 * Draws a line chart on top of the base chart. It adds a colour legend per series and plots each
 * series as a staircase of one-pixel horizontal and vertical strokes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.Statistics
{
    public class Graph : Chart
    {
        public List<PointSerie> Series = new List<PointSerie>();

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            // Legend entries start at (180,42) and are spaced 80 pixels apart: a 16x16 colour
            // swatch, then the series name 20 pixels to its right.
            Vector2 legend = new Vector2(180, 42);
            foreach (var serie in Series)
            {
                spriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle((int)legend.X, (int)legend.Y, 16, 16), serie.Color);
                spriteBatch.DrawString(Font, serie.Individual.Name, legend + new Vector2(20, 3), Color.White);
                legend.X += 80;

                Vector2 previous = Vector2.Zero;
                bool first = true;
                foreach (var p in serie.Points)
                {
                    Vector2 current = TranslatePoint(p);

                    // Points above the top of the plot area are clamped to that top edge. There is
                    // no clamp at the bottom.
                    if (current.Y < DestinationRectangle.Y)
                        current.Y = DestinationRectangle.Y;

                    if (!first)
                    {
                        // Each step is drawn as a horizontal stroke at the previous Y, then a
                        // vertical stroke at the current X. For example, going from (10,50) to
                        // (20,40) draws x 10–19 at y 50, then x 20 covering y 41–50.
                        spriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle((int)previous.X, (int)previous.Y, (int)current.X - (int)previous.X, 1), serie.Color);

                        if (current.Y < previous.Y)
                            spriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle((int)current.X, (int)current.Y + 1, 1, (int)previous.Y - (int)current.Y), serie.Color);
                        else
                            spriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle((int)current.X, (int)previous.Y, 1, (int)current.Y - (int)previous.Y), serie.Color);
                    }

                    previous = current;
                    first = false;
                }
            }
        }
    }
}
