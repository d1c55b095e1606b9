using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework.Particles
{
    /// <summary>
    /// A set of live particles, fed by any number of emitters and updated and drawn once a frame.
    /// Particles come from and go back to Pool.
    /// </summary>
    public interface IParticleEffect
    {
        Pool<Particle> Pool { get; set; }
        int ParticleCount { get; }

        /// <summary>
        /// One emission of the emitter; called by ParticleEmitter.
        /// </summary>
        void Spawn(ParticleEmitter emitter);
        /// <summary>
        /// Returns every live particle to the pool.
        /// </summary>
        void Clear();
        void Update(GameTime gameTime);
        /// <summary>
        /// Particle positions are drawn offset by position.
        /// </summary>
        void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position);
    }
}
