/*
 * A throwable block that bounces with damping, hurts enemies of the Beast that threw it, and
 * settles after a fixed number of floor bounces. Collisions are ignored while the block is held.
 * Once thrown, each update checks every world actor against the thrower's enemy test. When the
 * bounce counter runs out, the block drops its owner and returns to the None state.
 */
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.GameObjects
{
    public class ThrowBlock : ActiveObject
    {
        /// <summary>
        /// Counts the remaining vertical bounces; at 0 the next vertical hit stops the block, and
        /// Update clears its ownership.
        /// </summary>
        internal int _bounceCounter = 3;

        public ThrowBlock(MutanimalzGame game)
            : base(game)
        {
        }

        #region Properties

        public ThrowBlockState State { get; set; }

        #endregion

        #region Collision

        public override bool CollisionX(Actor other)
        {
            if (State != ThrowBlockState.IsHold)
            {
                Body.Velocity.X = -Body.Velocity.X * 0.5f;
            }
            return true;
        }

        /// <summary>
        /// Example: a velocity of (200, 300) on a floor hit becomes (100, -150); after three such
        /// hits, the fourth sets the velocity to zero.
        /// </summary>
        public override bool CollisionY(Actor other)
        {
            if (State != ThrowBlockState.IsHold)
            {
                base.CollisionY(other);

                if (_bounceCounter > 0)
                {
                    Body.Velocity.Y = -Body.Velocity.Y * 0.5f;
                    Body.Velocity.X = Body.Velocity.X * 0.5f;
                    _bounceCounter--;
                }
                else
                {
                    Body.Velocity.Y = 0f;
                    Body.Velocity.X = 0f;
                }
            }
            return true;
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime)
        {
            if (_bounceCounter == 0)
            {
                Owner = null;
                State = ThrowBlockState.None;
            }

            if (State == ThrowBlockState.IsThrown)
            {
                CheckCollisionWithMutanimalz();
            }

            base.Update(gameTime);
        }

        public void CheckCollisionWithMutanimalz()
        {
            // The owner must be a Beast here, since IsEnemy on the thrower decides who can be hit.
            Beast thrower = Owner as Beast;

            foreach (Actor other in World.Actors)
            {
                if (thrower.IsEnemy(other))
                {
                    BoundingBox2D myBox = Body.BoundingBox + Body.Position;
                    BoundingBox2D otherBox = other.Body.BoundingBox + other.Body.Position;

                    if (myBox.Intersects(otherBox))
                    {
                        other.TakeDamage(20, thrower);

                        if (other is Mutanimal)
                        {
                            ((Mutanimal)other).Stun(600);
                        }

                        // The hit actor is launched at five times the block's velocity, and the
                        // block reverses horizontally at half speed.
                        other.Body.Velocity = Body.Velocity * 5f;
                        Body.Velocity.X = -Body.Velocity.X * 0.5f;
                    }
                }
            }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            base.Draw(gameTime, position);
            // Draws the bounce counter and the state as text at the block's position.
            Game.SpriteBatch.DrawString(Game.Font, _bounceCounter.ToString() + " " + State.ToString(), Body.Position + position, Color.White);
        }

        #endregion
    }
}
