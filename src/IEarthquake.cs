/*
 * Contract for an effect updated each frame that exposes a Matrix and reports when it has
 * finished.
 */
using Microsoft.Xna.Framework;

namespace Mutanimalz
{
    public interface IEarthquake
    {
        Matrix Matrix { get; }
        bool IsFinished { get; }

        void Update(GameTime gameTime);
    }
}
