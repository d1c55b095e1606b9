/*
 * Maps data points into DestinationRectangle using the Min and Max of the two axes. It draws gray
 * axis lines with ticks, faint grid lines and white labels. Screen Y is flipped so larger values
 * sit higher. Font, both axes and the rectangle must be set before TranslatePoint or Draw is
 * called.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.Statistics
{
    public class Chart
    {

        public Rectangle DestinationRectangle;
        public SpriteFont Font
        {
            get;
            set;
        }
        public IAxis XAxis
        {
            get;
            set;
        }
        public IAxis YAxis
        {
            get;
            set;
        }

        public Vector2 TranslatePoint(Vector2 point)
        {
            Rectangle rect = DestinationRectangle;

            Vector2 p = new Vector2();
            // Each coordinate is first turned into a fraction of its axis range. With an X axis of
            // 0 to 100 and a rectangle at X 10 and width 200, a point at 25 gives 0.25 and then
            // 60. If Min equals Max, the double division gives infinity or NaN instead of
            // throwing.
            p.X = (float)((point.X - XAxis.Min) / (XAxis.Max - XAxis.Min));
            p.Y = (float)((point.Y - YAxis.Min) / (YAxis.Max - YAxis.Min));

            // Flipped because screen Y grows downward: a value at Max lands on the rectangle's top
            // edge.
            p.Y = 1 - p.Y;

            p.X = rect.X + p.X * rect.Width;
            p.Y = rect.Y + p.Y * rect.Height;

            return p;
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            DrawXAxis(spriteBatch);
            DrawYAxis(spriteBatch);
        }

        public void DrawXAxis(SpriteBatch spriteBatch)
        {
            Rectangle rect = DestinationRectangle;
            // Four intervals give five ticks, at 0, 0.25, 0.5, 0.75 and 1 of the width. Each tick
            // also gets a faint vertical grid line and a label centered 10 pixels below the bottom
            // edge.
            int lineCount = 4;
            // The base line is one pixel wider than the rectangle, so it also covers the last tick
            // at X + Width.
            spriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle(rect.X, rect.Y + rect.Height, rect.Width + 1, 1), Color.Gray);
            for (int i = 0; i <= lineCount; i++)
            {
                double f = (double) i / lineCount;
                int p = rect.X + (int)(f * rect.Width);
                spriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle(p, rect.Y + rect.Height, 1, 5), Color.Gray);
                spriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle(p, rect.Y, 1, rect.Height), Color.Gray * 0.2f);
                string label = XAxis.ValueToString(f);
                Vector2 size = Font.MeasureString(label);
                Vector2 position = new Vector2(p - size.X * 0.5f, rect.Y + rect.Height + 10);
                // Labels are truncated to whole pixels.
                spriteBatch.DrawString(Font, label, new Vector2((int)position.X, (int)position.Y), Color.White);
            }
        }

        public void DrawYAxis(SpriteBatch spriteBatch)
        {
            Rectangle rect = DestinationRectangle;
            // Five intervals give six rows. Labels use 1 - t because rows go down the screen while
            // values rise, so the top row shows Max.
            int lineCount = 5;
            spriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle(rect.X, rect.Y, 1, rect.Height), Color.Gray);
            for (int i = 0; i <= lineCount; i++)
            {
                float t = (float) i / lineCount;
                int p = rect.Y + (int)(t * rect.Height);
                spriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle(rect.X - 5, p, 5, 1), Color.Gray);
                spriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle(rect.X, p, rect.Width, 1), Color.Gray * 0.2f);
                string label = YAxis.ValueToString(1 - t);
                Vector2 size = Font.MeasureString(label);
                // Each label is right-aligned 10 pixels left of the axis and centered on its line.
                Vector2 position = new Vector2(rect.X - size.X - 10, p - size.Y * 0.5f);
                spriteBatch.DrawString(Font, label, new Vector2((int)position.X, (int)position.Y), Color.White);
            }
        }
    }
}
