/*
 * Keeps a set of pooled particles that are spawned from an emitter, fade in and out, and
 * accelerate toward positive Y. Spawn takes particles from Pool, so Pool must be set before the
 * first Spawn. Particles are tracked in a linked list through each particle's own Node. They go
 * back to Pool when their timer passes Duration or when Clear runs. Draw renders each live
 * particle with the first texture, offset by the caller's position.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Bismuth.Framework.Particles;

namespace Mutanimalz.ParticleEffects
{
    public class DamageParticleEffect : IParticleEffect
    {
        #region Variables
        private LinkedList<Particle> _particles = new LinkedList<Particle>();

        public Vector2 Origin;
        #endregion

        #region Properties
        public Pool<Particle> Pool { get; set; }
        public int ParticleCount
        {
            get { return _particles.Count; }
        }
        public Texture2D[] Textures { get; set; }
        public Vector2 InitialPositionMin { get; set; }
        public Vector2 InitialPositionMax { get; set; }
        public Vector2 InitialVelocityMin { get; set; }
        public Vector2 InitialVelocityMax { get; set; }
        public float InitialRotationMin { get; set; }
        public float InitialRotationMax { get; set; }
        public float InitialRotationVelocityMin { get; set; }
        public float InitialRotationVelocityMax { get; set; }
        public float InitialDuration { get; set; }
        public float InitialScale { get; set; }
        #endregion

        #region Methods
        private float Random(float min, float max)
        {
            return Randomizer.GetFloat(min, max);
        }

        private Vector2 Random(Vector2 min, Vector2 max)
        {
            return new Vector2(Random(min.X, max.X), Random(min.Y, max.Y));
        }

        public void Spawn(ParticleEmitter emitter)
        {
            Particle particle = Pool.Fetch();
            // Because each particle carries its own list node, Update and Clear can unlink it in
            // constant time before handing it back to the pool.
            _particles.AddLast(particle.Node);

            Matrix direction = Matrix.CreateRotationZ(emitter.Rotation);
            // Spawn offsets and velocities are rotated by the emitter's rotation; the emitter's own
            // position and velocity are added as they are.
            particle.Position = Vector2.Transform(Random(InitialPositionMin, InitialPositionMax), direction) + emitter.Position;
            particle.Velocity = Vector2.Transform(Random(InitialVelocityMin, InitialVelocityMax), direction) + emitter.Velocity;
            particle.AngularVelocity = Random(InitialRotationVelocityMin, InitialRotationVelocityMax);
            particle.Duration = InitialDuration;
            particle.Timer = 0.0f;
            particle.Color = Color.White.ToVector4();
            particle.Scale = InitialScale;

            // After placement, every particle is moved 16 units toward negative Y, whatever the
            // emitter's rotation.
            particle.Position -= new Vector2(0, 16);
        }

        public void Clear()
        {
            while (_particles.Count > 0)
            {
                Particle particle = _particles.First.Value;
                _particles.Remove(particle.Node);
                Pool.Insert(particle);
            }
        }

        public void Update(GameTime gameTime)
        {
            float deltaTimeMs = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            LinkedListNode<Particle> node = _particles.First;
            Particle particle;

            while (node != null)
            {
                particle = node.Value;
                // The next node is read before the current one may be removed, so unlinking a
                // finished particle does not break the walk.
                node = node.Next;

                particle.Timer += deltaTimeMs;
                particle.Position += particle.Velocity * deltaTimeMs * 0.002f;
                // Alpha follows half a sine wave over the lifetime: 0 at spawn, 1 at mid-life and
                // 0 again at Duration. With Duration 1000 and Timer 250, alpha is sin(π/4) ≈ 0.71.
                particle.Color.W = (float)Math.Sin(particle.Timer / particle.Duration * Math.PI);
                // Y velocity grows by 0.2 for each elapsed millisecond, so particles speed up
                // toward positive Y the longer they live.
                particle.Velocity.Y += 0.2f * deltaTimeMs;

                if (particle.Timer > particle.Duration)
                {
                    _particles.Remove(particle.Node);
                    Pool.Insert(particle);
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position)
        {
            foreach (Particle particle in _particles)
            {
                // Particle positions are relative to the effect, so the caller's position shifts
                // them all. Only Textures[0] is drawn, and Origin serves as the sprite origin for
                // every particle.
                spriteBatch.Draw(Textures[0], particle.Position + position, null,
                    new Color(particle.Color), particle.Rotation,
                    Origin, particle.Scale, SpriteEffects.None, 0.0f);
            }
        }
        #endregion
    }
}
