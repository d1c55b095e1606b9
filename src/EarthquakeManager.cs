/*
 * Keeps a stack of active screen shakes and combines them into a single transform. Matrix
 * multiplies the matrices of all pushed earthquakes in push order and gives Identity when none are
 * active. Update removes finished ones and updates the rest.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Mutanimalz
{
    public class EarthquakeManager
    {
        private List<IEarthquake> _pushed = new List<IEarthquake>();

        public Matrix Matrix
        {
            get
            {
                Matrix matrix = Matrix.Identity;
                for (int i = 0; i < _pushed.Count; i++)
                {
                    matrix *= _pushed[i].Matrix;
                }
                return matrix;
            }
        }

        public void Push(IEarthquake earthquake)
        {
            _pushed.Add(earthquake);
        }
        public void Update(GameTime gameTime)
        {
            // The loop runs backwards so RemoveAt does not skip the next item. A shake that
            // finishes during its own update is removed on the following call.
            for (int i = _pushed.Count - 1; i >= 0; i--)
            {
                if (_pushed[i].IsFinished)
                {
                    _pushed.RemoveAt(i);
                }
                else
                {
                    _pushed[i].Update(gameTime);
                }
            }
        }
    }
}
