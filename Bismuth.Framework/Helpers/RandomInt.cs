namespace Bismuth.Framework.Helpers
{
    /// <summary>
    /// An int drawn from Min to Max (both included) each time it is read.
    /// </summary>
    public class RandomInt
    {
        public int Min { get; set; }
        public int Max { get; set; }

        public RandomInt()
        {
        }

        public RandomInt(int value)
        {
            Min = value;
            Max = value;
        }

        public int GetValue()
        {
            return RandomHelper.GetInt(Min, Max);
        }
    }
}
