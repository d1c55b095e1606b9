/*
 * Contract for objects updated each frame and drawn at a caller-given position.
 */
using Microsoft.Xna.Framework;

namespace Mutanimalz.GameObjects
{
    public interface IGameObject
    {
        void Update(GameTime gameTime);
        void Draw(GameTime gameTime, Vector2 position);
    }
}
