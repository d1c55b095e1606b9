namespace Bismuth.Framework.Helpers
{
    /// <summary>
    /// A float drawn from Min to Max each time it is read.
    /// </summary>
    public class RandomFloat
    {
        public float Min { get; set; }
        public float Max { get; set; }

        public RandomFloat()
        {
        }

        public RandomFloat(float value)
            : this(value, value)
        {
        }

        public RandomFloat(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public float GetValue()
        {
            return RandomHelper.GetFloat(Min, Max);
        }
    }
}
