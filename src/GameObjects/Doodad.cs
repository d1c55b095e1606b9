/*
 * A physics body that carries optional visuals: a filled rectangle, an animation or a texture, and
 * its own particle emitter. Update advances the animation and, once an effect is assigned, the
 * emitter and its effect. Draw computes one tint from the passed color, Color and Opacity. It
 * draws the rectangle first, then the animation or else the texture, and the particles last, all
 * at Position plus the draw offset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Physics;
using Bismuth.Framework.Particles;

namespace Mutanimalz.GameObjects
{
    public class Doodad : Bismuth.Framework.Physics.Body
    {
        public Texture2D Texture
        {
            get;
            set;
        }

        public Animation Animation
        {
            get;
            set;
        }

        public Color Color
        {
            get;
            set;
        }

        public Vector2 Origin
        {
            get;
            set;
        }

        public SpriteEffects SpriteEffects
        {
            get;
            set;
        }

        public Rectangle Rectangle
        {
            get;
            set;
        }

        public ParticleEmitter ParticleEmitter
        {
            get;
            private set;
        }

        /// <summary>
        /// The constructor sets neither Opacity nor Color. They start as zero and transparent
        /// black, so the tint is fully transparent until both are assigned.
        /// </summary>
        public float Opacity
        {
            get;
            set;
        }

        public Doodad()
        {
            ParticleEmitter = new ParticleEmitter(this);
            ParticleEmitter.IsActive = true;
            // Update and Draw skip the emitter until its ParticleEffect is assigned.
            ParticleEmitter.SpawnRate = 1000f;
        }

        public virtual void Update(GameTime gameTime)
        {
            if (Animation != null)
            {
                Animation.Update(gameTime);
            }

            if (ParticleEmitter.ParticleEffect != null)
            {
                ParticleEmitter.Update(gameTime);
                ParticleEmitter.ParticleEffect.Update(gameTime);
            }
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, Color color)
        {
            // The tint multiplies the two colors channel by channel, then scales the result by
            // Opacity. A white passed color with Color (1, 0.5, 0.5, 1) and Opacity 0.5 gives
            // (0.5, 0.25, 0.25, 0.5).
            Color tint = new Color(color.ToVector4() * Color.ToVector4()) * Opacity;
            // A zero-size Rectangle, the default, draws nothing.
            if (Rectangle.Width > 0 && Rectangle.Height > 0)
            {
                Rectangle rectangle = Rectangle;
                // The rectangle is offset by Position and the draw offset, like the animation and
                // texture below.
                rectangle.X += (int)(Position.X + position.X);
                rectangle.Y += (int)(Position.Y + position.Y);
                spriteBatch.Draw(TextureHelper.WhitePixel, rectangle, tint);
            }

            if (Animation != null)
            {
                // When an Animation is set it takes priority; Texture is drawn only if there is no
                // Animation.
                Animation.Draw(gameTime, spriteBatch, Position + position, tint, Rotation, 1.0f, SpriteEffects, 0f);
            }
            else if (Texture != null)
            {
                spriteBatch.Draw(Texture, Position + position, null, tint, Rotation, Origin, 1f, SpriteEffects, 0f);
            }

            if (ParticleEmitter.ParticleEffect != null)
            {
                // Particles get only the draw offset, not Position.
                ParticleEmitter.ParticleEffect.Draw(gameTime, spriteBatch, position);
            }
        }
    }
}
