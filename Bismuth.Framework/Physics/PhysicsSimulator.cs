using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Physics
{
    /// <summary>
    /// Moves the bodies it holds. Gravity is in pixels per second per millisecond, so (0, 0.8)
    /// adds 0.8 px/s to a body's downward velocity every millisecond.
    /// </summary>
    public class PhysicsSimulator
    {
        private readonly List<Body> _bodies = new List<Body>();

        public Vector2 Gravity { get; set; }

        public PhysicsSimulator()
        {
        }

        public PhysicsSimulator(Vector2 gravity)
        {
            Gravity = gravity;
        }

        public void Add(Body body)
        {
            _bodies.Add(body);
        }

        public void Remove(Body body)
        {
            _bodies.Remove(body);
        }

        /// <summary>
        /// Per body: the velocity takes the acceleration and the drag, then the position takes the
        /// velocity (semi-implicit Euler), and the force is cleared for the next step.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            foreach (Body body in _bodies)
            {
                body.PreviousPosition = body.Position;

                if (!body.IsEnabled)
                {
                    continue;
                }

                Vector2 acceleration = body.IgnoreGravity ? body.Force : body.Force + Gravity;
                body.Velocity += acceleration * dt;
                body.Velocity *= new Vector2((float)Math.Pow(body.Drag.X, dt), (float)Math.Pow(body.Drag.Y, dt));
                body.Position += body.Velocity * dt * 0.001f;
                body.Force = Vector2.Zero;
            }
        }
    }
}
