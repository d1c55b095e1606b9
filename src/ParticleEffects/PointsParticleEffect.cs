/*
 * Draws each particle as fading text centred on its position. Spawn stamps the current Points
 * value onto the particle, so a later change to Points leaves particles already spawned unchanged,
 * and Draw formats that stored value through Text.
 */
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.ParticleEffects
{
    public class PointsParticleEffect : BasicParticleEffect
    {
        public SpriteFont Font
        {
            get;
            set;
        }
        public string Text
        {
            get;
            set;
        }
        public int Points
        {
            get;
            set;
        }

        protected override void Spawn(ParticleEmitter emitter, Particle particle)
        {
            base.Spawn(emitter, particle);
            particle.Data = Points;
        }
        protected override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, Particle particle)
        {
            Vector4 colorResult;
            base.GetFadeColor(particle, out colorResult);

            position += particle.Position;
            string text = particle.Data.ToString();
            // Only non-negative values go through the Text format string; a negative value is
            // drawn as its plain number.
            if (particle.Data >= 0)
                text = string.Format(Text, particle.Data);
            Vector2 origin = Font.MeasureString(text);

            // Subtracting half the measured size puts the centre of the string on the particle.
            spriteBatch.DrawString(Font, text, position - origin * 0.5f, new Color(colorResult));
        }
    }
}
