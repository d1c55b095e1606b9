using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Helpers
{
    /// <summary>
    /// A point drawn from the box Min to Max each time it is read.
    /// </summary>
    public class RandomVector2
    {
        public Vector2 Min { get; set; }
        public Vector2 Max { get; set; }

        public RandomVector2()
        {
        }

        public RandomVector2(Vector2 min, Vector2 max)
        {
            Min = min;
            Max = max;
        }

        public Vector2 GetValue()
        {
            return new Vector2(RandomHelper.GetFloat(Min.X, Max.X), RandomHelper.GetFloat(Min.Y, Max.Y));
        }
    }
}
