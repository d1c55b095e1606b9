/*
 * Short-lived egg-shell fragments that scatter, bounce with damping and fade out before leaving
 * the world. Instances are recycled through a static pool. Clone pops a pooled shell, or creates
 * one, and copies this template's settings onto it. Spawn places the shell with a random offset
 * and velocity, and Destroyed pushes it back into the pool.
 */
using System.Collections.Generic;
using Bismuth.Framework.Graphics;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Helpers;

namespace Mutanimalz.Projectiles
{
    public class EggShell : Projectile
    {
        /// <summary>
        /// Shared by every EggShell: Clone takes shells from it and Destroyed returns them to it.
        /// </summary>
        private static Stack<EggShell> _pool = new Stack<EggShell>();

        public float FadeTime { get; set; }
        public Animation Animation { get; set; }
        public RandomVector2 SpawnPosition { get; set; }
        public RandomVector2 SpreadVelocity { get; set; }

        public EggShell(MutanimalzGame game)
            : base(game)
        {
            // A 4 by 4 box centred on the position, with Origin at its centre.
            Body.BoundingBox.Min = new Vector2(-2, -2);
            Body.BoundingBox.Max = new Vector2(2, 2);
            Origin = new Vector2(2, 2);
            FadeTime = 1000f;
            SpawnPosition = new RandomVector2(new Vector2(-2, 0), new Vector2(2, 0));
            // Random spread ranges are X from -40 to 40 and Y from -200 to 300.
            SpreadVelocity = new RandomVector2(new Vector2(-40, -200), new Vector2(40, 300));
        }

        #region Initialize

        public override void LoadContent()
        {
            Animation = Game.XmlContent.Load<Animation>("Animations/Particles", "Shells");
        }

        public override object Clone()
        {
            EggShell shell = null;

            if (_pool.Count > 0)
            {
                shell = _pool.Pop();
            }
            else
            {
                shell = new EggShell(Game);
            }

            // Properties
            shell.Color = Color.White;
            // Color is reset to White just above because a pooled shell comes back with the color
            // it was faded to during its last use.
            shell.FadeTime = FadeTime;
            shell.SpawnPosition = SpawnPosition;
            shell.SpreadVelocity = SpreadVelocity;

            shell.Body.BoundingBox = Body.BoundingBox;
            shell.Origin = Origin;

            // Each shell gets its own Animation copy, so its frame can differ from the template's.
            shell.Animation = new Animation(Animation);
            shell.FadeTime = FadeTime;

            return shell;
        }

        public void SetRandomFrame()
        {
            Animation.FrameIndex = Randomizer.GetInt(0, Animation.Frames.Length);
        }

        #endregion

        #region Collision

        public override bool CollisionX(Actor other)
        {
            // Bounces keep 80% of the speed, so an X velocity of 100 becomes -80.
            Body.Velocity.X = -Body.Velocity.X * 0.8f;
            return true;
        }

        public override bool CollisionY(Actor other)
        {
            Body.Velocity.Y = -Body.Velocity.Y * 0.8f;
            Body.Velocity.X = Body.Velocity.X * 0.8f;
            return true;
        }

        #endregion

        #region Destroyed

        public override void Destroyed()
        {
            _pool.Push(this);
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Fade
            if (FadeTime > 0)
                FadeTime -= elapsed;

            // The shell is removed once FadeTime reaches zero, and only when it belongs to a
            // world.
            if (FadeTime <= 0 && World != null)
            {
                World.Remove(this);
            }

            if (FadeTime < 500)
            {
                // During the last 500 ms, Color is scaled by the remaining fraction on each
                // update; at a FadeTime of 250 it is multiplied by 0.5.
                Color *= (FadeTime / 500f);
            }

            base.Update(gameTime);
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            // Draw
            position += Body.Position;
            // Truncates the position to whole pixels before drawing.
            var newPosition = new Vector2((int)position.X, (int)position.Y);
            Animation.Draw(gameTime, Game.SpriteBatch, newPosition, Color, 0f, 1f, SpriteEffects.None, 0f);
        }

        #endregion

        #region Spawn

        public void Spawn(World world, Actor actor, Vector2 position)
        {
            EggShell shell = Clone() as EggShell;
            shell.SetRandomFrame();
            // Spawn is called on a template; the new shell lands at the actor's position plus the
            // given offset plus a random X jitter of up to 2.
            shell.Position = actor.Position + position + SpawnPosition.GetValue();
            shell.Body.Velocity = SpreadVelocity.GetValue();
            world.Add(shell);
        }

        #endregion
    }
}
