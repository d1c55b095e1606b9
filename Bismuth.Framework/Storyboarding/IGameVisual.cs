using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework.Storyboarding
{
    /// <summary>
    /// A node of a storyboard's tree of visuals.
    /// </summary>
    public interface IGameVisual
    {
        string Name { get; }
        Color Color { get; }

        /// <summary>
        /// This visual or the first descendant with the name, or null.
        /// </summary>
        IGameVisual Find(string name);

        void Draw(SpriteBatch spriteBatch);
    }
}
