/*
 * A horizontal bar that stretches Texture over a width proportional to Value between Min and Max,
 * placed at Rectangle offset by the given position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.GameObjects
{
    public class ProgressBar
    {
        public Rectangle Rectangle { get; set; }
        public float Min { get; set; }
        public float Max { get; set; }
        public float Value { get; set; }
        public Texture2D Texture { get; set; }

        public ProgressBar(float min, float max )
        {
            Min = min;
            Max = max;
        }

        public void Draw( SpriteBatch spriteBatch, Vector2 position )
        {
            // Value 100 on 0–200 gives ratio 0.5. A value outside Min–Max gives a ratio outside
            // 0–1, and the width scales with it.
            var ratio = (Value - Min) / (Max - Min);
            var rectangle = new Rectangle();

            rectangle.X = Rectangle.X + (int)position.X;
            rectangle.Y = Rectangle.Y + (int)position.Y; 
            rectangle.Height = Rectangle.Height;
            // The width is truncated: a ratio of 1/3 on 50 pixels gives 16.
            rectangle.Width = (int)(Rectangle.Width * ratio);

            spriteBatch.Draw( Texture, rectangle, Color.White );
        }
    }
}
