using System;

namespace Bismuth.Framework.Helpers
{
    /// <summary>
    /// The framework's one random source; replays seed it to repeat a battle.
    /// </summary>
    public static class RandomHelper
    {
        private static Random _random = new Random();

        public static void SetSeed(int seed)
        {
            _random = new Random(seed);
        }

        public static float GetFloat(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }

        public static int GetInt(int min, int max)
        {
            return _random.Next(min, max + 1);
        }
    }
}
