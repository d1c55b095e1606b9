using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Graphics
{
    /// <summary>
    /// One frame of an animation: its source rectangle in the texture and an origin offset added
    /// to the animation's origin.
    /// </summary>
    public class AnimationFrame
    {
        public Rectangle Rectangle { get; set; }
        public Vector2 Origin { get; set; }
    }
}
