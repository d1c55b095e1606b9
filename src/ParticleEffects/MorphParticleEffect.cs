/*
 * Rotates each particle's velocity by its angular velocity on every update, so particles travel
 * along curved, spiralling paths. The particle's own rotation is held at 0, so the sprite itself
 * does not spin.
 */
using Microsoft.Xna.Framework;

using Bismuth.Framework.Particles;

namespace Mutanimalz.ParticleEffects
{
    public class MorphParticleEffect : BasicParticleEffect
    {
        protected override void Update(GameTime gameTime, Particle particle)
        {
            base.Update(gameTime, particle);

            // The angle is applied once per update and is not scaled by elapsed time, so the curve
            // is tighter at higher frame rates.
            var rotation = Matrix.CreateRotationZ(particle.AngularVelocity);

            particle.Velocity = Vector2.Transform(particle.Velocity, rotation);
            particle.Rotation = 0;
        }
    }
}
