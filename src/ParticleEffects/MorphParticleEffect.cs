using Microsoft.Xna.Framework;

using Bismuth.Framework.Particles;

namespace Mutanimalz.ParticleEffects
{
    public class MorphParticleEffect : BasicParticleEffect
    {
        protected override void Update(GameTime gameTime, Particle particle)
        {
            base.Update(gameTime, particle);
            var time = gameTime.ElapsedGameTime.TotalMilliseconds;

            // Angular velocity is used as a fixed per-frame rotation of the velocity, so the swirl
            // speed depends on frame rate.
            var m = Matrix.CreateRotationZ(particle.AngularVelocity);

            particle.Velocity = Vector2.Transform(particle.Velocity, m);
            // Rotation is reset each frame, so particle sprites stay upright while their path
            // curves.
            particle.Rotation = 0;
        }
    }
}
