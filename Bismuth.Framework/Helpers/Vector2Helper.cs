using System;
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Helpers
{
    public static class Vector2Helper
    {
        /// <summary>
        /// Snaps a position to whole pixels.
        /// </summary>
        public static Vector2 Round(Vector2 v)
        {
            return new Vector2((float)Math.Round(v.X), (float)Math.Round(v.Y));
        }
    }
}
