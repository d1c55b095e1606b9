/*
 * Pulls overlapping physics actors toward the booster's X position and pushes them with a negative
 * Y force, but only while the object is activated. Update stores the length of the last frame, and
 * Overlapping uses it to scale the horizontal pull.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Bismuth.Framework;
using Bismuth.Framework.Mathematics;

namespace Mutanimalz.GameObjects
{
    public class Booster : ActiveObject
    {
        /// <summary>
        /// Holds the length of the last frame in milliseconds, not a running total. It stays 0
        /// until the first Update, so an overlap before that gives no horizontal pull.
        /// </summary>
        private float _elapsedTime;

        public Booster(MutanimalzGame game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            _elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            base.Update(gameTime);
        }

        public override void Overlapping(Actor actor)
        {
            if (IsActivated)
            {
                if (actor.SimulatePhysics)
                {
                    actor.Body.Force.Y = -2f;

                    if (actor.Body.Position.X < Body.Position.X)
                    {
                        // At 0.08 units per millisecond, a 16 ms frame moves the actor 1.28 units
                        // toward the booster's X. The clamp below keeps it from moving past that
                        // X.
                        actor.Body.Position.X += 0.08f * _elapsedTime;
                        if (actor.Body.Position.X > Body.Position.X)
                            actor.Body.Position.X = Body.Position.X;

                        // Setting the previous X equal to the new X leaves no X difference between
                        // the two positions after the pull.
                        actor.Body.PreviousPosition.X = actor.Body.Position.X;
                    }
                    else if (actor.Body.Position.X > Body.Position.X)
                    {
                        actor.Body.Position.X -= 0.08f * _elapsedTime;
                        if (actor.Body.Position.X < Body.Position.X)
                            actor.Body.Position.X = Body.Position.X;

                        actor.Body.PreviousPosition.X = actor.Body.Position.X;
                    }
                }
            }
        }
    }
}
