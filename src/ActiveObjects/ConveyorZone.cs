/*
 * Pushes grounded physics actors sideways while they overlap an activated zone, then pushes them
 * back out of any blocking moving platform they were carried into. Update stores the frame's
 * elapsed time for Overlapping to use, and ParseParameters sets the speed.
 */
using Bismuth.Framework.Input;
using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Globalization;

namespace Mutanimalz.ActiveObjects
{
    public class ConveyorZone : GameObjects.ActiveObject
    {
        /// <summary>
        /// Written by Update; it is zero until the first Update, so an overlap before then moves
        /// nothing.
        /// </summary>
        private float _elapsedTime;

        private float _speed = 1.0f;

        public ConveyorZone(MutanimalzGame game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            _elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            base.Update(gameTime);
        }

        public override void Overlapping(GameObjects.Actor actor)
        {
            if (IsActivated == true && actor.SimulatePhysics == true)
            {
                if (actor.Movement == GameObjects.Movement.Ground)
                {
                    // Speed is in units per second: at speed 1 a 16 ms frame moves the actor 0.016
                    // units.
                    actor.Body.Position.X += _speed * _elapsedTime * 0.001f;
                    UpdateMovingPlatformCollisions(actor);

                }
            }
        }

        private void UpdateMovingPlatformCollisions(GameObjects.Actor actor)
        {
            foreach (GameObjects.MovingPlatform movingPlatform in Game.BattleScene.World.CollisionManager.MovingPlatforms)
            {
                if (actor != movingPlatform && movingPlatform.IsBlocking == true)
                {

                    BoundingBox2D actorBox = actor.Body.BoundingBox + actor.Body.Position;
                    BoundingBox2D platformBox = movingPlatform.Body.BoundingBox + movingPlatform.Body.Position;

                    // If actor is above vertical platform
                    if (platformBox.Max.Y >= actorBox.Max.Y && actorBox.Intersects(platformBox) == true)
                    {

                        // Move to the right if positive speed
                        if (_speed > 0.0f && actor.Body.PreviousPosition.X < platformBox.Min.X)
                        {
                            // When the actor's previous position was left of the platform, its
                            // right edge is placed on the platform's left edge.
                            actor.Body.Position.X = platformBox.Min.X - actor.Body.BoundingBox.Max.X;
                        }

                        // Move to the left if negative speed
                        if (_speed < 0.0f && actor.Body.PreviousPosition.X > platformBox.Max.X)
                        {
                            // Mirror case: the actor's left edge goes to the platform's right
                            // edge.
                            actor.Body.Position.X = platformBox.Max.X - actor.Body.BoundingBox.Min.X;
                        }
                    }
                }
            }
        }

        public override void ParseParameters(string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                // A null or empty string keeps speed 1, and a negative value reverses the push.
                // Invariant culture makes "1.5" read the same on every locale.
                _speed = float.Parse(parameters, CultureInfo.InvariantCulture);
            }

        }

    }
}
