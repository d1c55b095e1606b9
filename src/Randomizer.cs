/*
 * Keeps one shared Random instance behind static range helpers. SetSeed replaces it with a fresh
 * time-seeded or fixed-seed generator, which every later call then uses.
 */
using Microsoft.Xna.Framework;
using System;

namespace Mutanimalz
{
	public static class Randomizer
	{
		private static  Random _randomizer = new Random();

		public static void SetSeed()
		{
			_randomizer = new Random();
		}

		public static void SetSeed(int seed)
		{
			_randomizer = new Random(seed);
		}

		public static int GetInt(int min, int max)
		{
			// max is exclusive: GetInt(0, 5) returns Next(5) + 0, so a value from 0 to 4.
			return _randomizer.Next(max - min) + min;
		}

		public static float GetFloat(float min, float max)
		{
			return (float) _randomizer.NextDouble()*(max - min) + min;
		}

		public static double GetDouble(double min, double max)
		{
			return _randomizer.NextDouble() * (max - min) + min;
		}

		public static Vector2 GetVector2(Vector2 min, Vector2 max)
		{
			return new Vector2(GetFloat(min.X, max.X), GetFloat(min.Y, max.Y));
		}
	}

}
