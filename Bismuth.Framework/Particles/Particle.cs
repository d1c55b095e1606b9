using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Particles
{
    /// <summary>
    /// A pooled particle. Effects set its fields in place and link it into their particle list
    /// through its own Node, so no list node is allocated per spawn. Times are in milliseconds.
    /// </summary>
    public class Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public float Rotation;
        public float AngularVelocity;
        public float Duration;
        public float Timer;
        public Vector4 Color;
        public float Scale;
        /// <summary>
        /// A free slot for the effect, such as a points value.
        /// </summary>
        public int Data;

        public Particle()
        {
            Node = new LinkedListNode<Particle>(this);
        }

        public LinkedListNode<Particle> Node { get; private set; }
    }
}
