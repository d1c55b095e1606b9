/*
 * Static colour helpers: three fixed player colours, plus two functions that return adjusted
 * copies of a colour.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Mutanimalz
{
    public class ColorHelper
    {
        public static Color BeastColor { get { return new Color(255, 130, 60); } }
        public static Color SpikeyColor { get { return new Color(50, 255, 100); } }
        public static Color HawkColor { get { return new Color(200, 100, 255); } }

        public static Color AddBrightness(Color color, float value)
        {
            // Adds value to R, G and B in 0–1 space, so 0.1 turns (255, 130, 60) into roughly
            // (255, 156, 86) because red is clamped at 1. The Vector3 constructor makes the result
            // fully opaque.
            return new Color(color.ToVector3() + new Vector3(value));
        }

        /// <summary>
        /// Sets alpha (W) and keeps R, G and B.
        /// </summary>
        public static Color SetAlpha(Color color, float value)
        {
            // value is expected in the 0–1 range used by Vector4 colour components.
            Vector4 v = color.ToVector4();
            v.W = value;
            return new Color(v);
        }
    }
}
