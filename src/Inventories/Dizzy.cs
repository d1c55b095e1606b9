/*
 * A timed inventory effect that scales its owner's movement speed and jump strength and draws a
 * dizzy animation above the owner. Clone produces a working copy with its own started animation.
 * Update counts Duration down in milliseconds and removes the item from the owner's inventory when
 * it runs out.
 */
using System.Collections.Generic;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Graphics;

namespace Mutanimalz.Inventories
{
    public class Dizzy
        : Inventory
    {
        private Animation _animation;
        public float SpeedFactor { get; set; }
        public float JumpFactor { get; set; }
        public float Duration { get; set; }

        public Dizzy(MutanimalzGame game)
            : base(game)
        {
        }

        public override void LoadContent()
        {
            _animation = Game.XmlContent.Load<Animation>("Animations/Dizzy", "Dizzy", true);
        }

        public override object Clone()
        {
            var dizzy = new Dizzy(Game);
            dizzy.SpeedFactor = SpeedFactor;
            dizzy.JumpFactor = JumpFactor;
            dizzy.Duration = Duration;
            dizzy._animation = new Animation(_animation);
            dizzy._animation.Play();

            return dizzy;
        }

        public override void Update(GameTime gameTime)
        {
            _animation.Update(gameTime);
            // Elapsed milliseconds drive the Duration countdown below; once Duration is no longer
            // positive, the item removes itself through Owner, which must be set at that point.
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            base.Update(gameTime);

            // Set factors
            Mutanimal mutanimal = Owner as Mutanimal;

            if (mutanimal != null)
            {
                // The factors are applied on each Update call, after base.Update, and only when
                // the owner is a Mutanimal.
                mutanimal.BaseInfo.MovementSpeed *= SpeedFactor;
                mutanimal.BaseInfo.JumpStrength *= JumpFactor;
            }

            // Duration
            if (Duration > 0)
                Duration -= elapsed;
            else
                Owner.Inventory.Remove(this);
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            if (Owner != null)
            {
                // The animation is drawn 8 pixels toward the owner's facing direction and 10
                // pixels above the top of its bounding box.
                _animation.Draw(gameTime, Game.SpriteBatch, Owner.Position + new Vector2((int)Owner.Direction * 8, Owner.Body.BoundingBox.Min.Y - 10), SpriteEffects.None, 0f);
            }
        }
    }
}
