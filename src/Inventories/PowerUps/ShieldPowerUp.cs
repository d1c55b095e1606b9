/*
 * Halves incoming damage for 20 seconds and draws a pulsing outline around the owner, or around
 * the pickup itself while it has no owner. Update swings _pulse back and forth, and Draw uses it
 * for the outline's thickness and colour. To draw the outline, Draw swaps the current animation's
 * texture for the glow texture and draws it eight times, shifted in each straight and diagonal
 * direction. It then restores the original texture before calling base.Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Graphics;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Inventories.PowerUps
{
    public class ShieldPowerUp : PowerUp
    {
        private float _pulse;
        /// <summary>
        /// Either +1 or -1; it flips when _pulse passes either end of its range.
        /// </summary>
        private float _pulseDirection;

        public ShieldPowerUp(MutanimalzGame game) : base(game)
        {
            CanDrop = true;
            Duration = 20 * 1000;
            DrawBehind = true;

            _pulseDirection = 1;
        }

        public override void LoadContent()
        {
            Animation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/PowerUps", "Shield", true);
            GlowTexture = Game.Content.Load<Texture2D>("Textures/ActiveObjects/PowerUpsGlow");

            base.LoadContent();
        }

        public override object Clone()
        {
            return new ShieldPowerUp(Game) { Animation = new Bismuth.Framework.Graphics.Animation(Animation), Shine = new Bismuth.Framework.Graphics.Animation(Shine), CanDrop = CanDrop, Duration = Duration, GlowTexture = GlowTexture };
        }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // _pulse goes up and down between about 0 and 1, taking 500 ms for each half cycle.
            _pulse += _pulseDirection * dt * .002f;

            // _pulse can overshoot a little before turning; for example, 0.99 plus a 16 ms frame
            // gives 0.99 + 0.032 = 1.022.
            if (_pulse > 1) _pulseDirection = -1;
            if (_pulse < 0) _pulseDirection = 1;

            base.Update(gameTime);
        }

        public override void ResetOwner()
        {
            OwnerAsMutanimal.Color = Color.White;
        }

        public override float ReduceDamage(float amount, Actor other)
        {
            // For example, 30 damage becomes 15.
            return amount * .5f;
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            // Without an owner, the pickup outlines its own animation.
            Actor actor = Owner ?? this;

            Animation animation = actor.CurrentAnimation;
            if(animation != null)
            {
                // The animation belongs to the actor, so its texture must be put back afterwards,
                // or the actor itself would be drawn with the glow texture.
                Texture2D texture = animation.Texture;
                animation.Texture = actor.GlowTexture;

                // Whole-pixel position keeps the eight copies aligned to the sprite.
                Vector2 drawPosition = new Vector2((int)actor.Position.X, (int)actor.Position.Y);

                // The outline is 1 pixel thick while _pulse < 0.5 and 2 pixels thick after that.
                int width = (int)(_pulse + 1.5f);

                // Goes from blue (0,35,250) at _pulse=0 to white at _pulse=1, and fades to 30%
                // opacity as it whitens.
                Color color = new Color((int)(255 * _pulse), (int)(35 + 220 * _pulse), (int)(250 + 5 * _pulse)) * (1 - _pulse * .7f);

                // Flips the outline to match the way the actor is facing.
                SpriteEffects spriteEffects = SpriteEffects.None;
                if (actor.Direction == Direction.Left)
                    spriteEffects = SpriteEffects.FlipHorizontally;

                // Four diagonal and four straight offsets of `width` pixels together form a ring
                // around the sprite.
                animation.Draw(gameTime, Game.SpriteBatch, drawPosition + new Vector2(width), color, 0, 1, spriteEffects, 0);
                animation.Draw(gameTime, Game.SpriteBatch, drawPosition + new Vector2(-width), color, 0, 1, spriteEffects, 0);
                animation.Draw(gameTime, Game.SpriteBatch, drawPosition + new Vector2(width, -width), color, 0, 1, spriteEffects, 0);
                animation.Draw(gameTime, Game.SpriteBatch, drawPosition + new Vector2(-width, width), color, 0, 1, spriteEffects, 0);
                animation.Draw(gameTime, Game.SpriteBatch, drawPosition + new Vector2(width, 0), color, 0, 1, spriteEffects, 0);
                animation.Draw(gameTime, Game.SpriteBatch, drawPosition + new Vector2(0, width), color, 0, 1, spriteEffects, 0);
                animation.Draw(gameTime, Game.SpriteBatch, drawPosition + new Vector2(-width, 0), color, 0, 1, spriteEffects, 0);
                animation.Draw(gameTime, Game.SpriteBatch, drawPosition + new Vector2(0, -width), color, 0, 1, spriteEffects, 0);

                // Restores the texture saved above.
                animation.Texture = texture;
            }

            // The base drawing happens after the outline.
            base.Draw(gameTime, position);
        }
    }
}
