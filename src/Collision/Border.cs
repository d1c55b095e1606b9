/*
 * Plain data holder that pairs a 2D bounding box with a BorderMode and a Type, with no behaviour
 * of its own.
 */
using System;
using Bismuth.Framework.Mathematics;

namespace Mutanimalz.Collision
{
    public class Border
    {
        #region Properties

        public BoundingBox2D BoundingBox { get; set; }
        public BorderMode Mode { get; set; }
        public Type Type { get; set; }

        #endregion
    }
}
