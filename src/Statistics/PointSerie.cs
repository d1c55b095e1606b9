/*
 * Holds a list of 2D points together with the Individual and color the series belongs to.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Mutanimalz.Statistics
{
    public class PointSerie
    {
        private List<Vector2> _points = new List<Vector2>();

        public List<Vector2> Points
        {
            get { return _points; }
        }

        public Individual Individual { get; set; }
        public Color Color { get; set; }
    }
}
