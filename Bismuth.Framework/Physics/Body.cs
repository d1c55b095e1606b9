using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Physics
{
    /// <summary>
    /// A moving box. Velocity is in pixels per second; Force is an acceleration like gravity, in
    /// pixels per second per millisecond, and is cleared after each simulator step; Drag is the
    /// factor kept of the velocity per millisecond (1 keeps all of it).
    /// </summary>
    public class Body
    {
        public Vector2 Position;
        /// <summary>
        /// Position before the last simulator step.
        /// </summary>
        public Vector2 PreviousPosition;
        public Vector2 Velocity;
        public Vector2 Force;
        public Vector2 Drag = Vector2.One;
        /// <summary>
        /// Box relative to Position.
        /// </summary>
        public BoundingBox2D BoundingBox;
        public float Rotation;
        public bool IgnoreGravity;
        /// <summary>
        /// A disabled body is neither moved by the simulator nor stopped by a collision space.
        /// </summary>
        public bool IsEnabled = true;
        /// <summary>
        /// The object the body belongs to.
        /// </summary>
        public object Owner;
    }
}
