using System;
using System.Collections.Generic;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework.Particles
{
    /// <summary>
    /// Particles thrown from the emitter that fly under gravity, spin, run through Colors and fade
    /// out over their life, drawn as Texture centred on the particle. Subclasses change one
    /// particle's spawn, update or draw. Times are in milliseconds, speeds in pixels per second,
    /// angles in radians (0 is straight up, clockwise), Gravity in pixels per second per
    /// millisecond.
    /// </summary>
    public class BasicParticleEffect : IParticleEffect
    {
        private readonly LinkedList<Particle> _particles = new LinkedList<Particle>();

        public BasicParticleEffect()
        {
            SpawnCount = new RandomInt(1);
            SpawnPosition = new RandomVector2();
            InitialVelocity = new RandomFloat();
            Direction = new RandomFloat();
            InitialRotation = new RandomFloat();
            AngularVelocity = new RandomFloat();
            Duration = new RandomFloat(1000);
            Scale = new RandomFloat(1);
        }

        public Pool<Particle> Pool { get; set; }
        public int ParticleCount
        {
            get { return _particles.Count; }
        }

        /// <summary>
        /// Particles per emission.
        /// </summary>
        public RandomInt SpawnCount { get; set; }
        /// <summary>
        /// Offset from the emitter, turned by the emitter's rotation.
        /// </summary>
        public RandomVector2 SpawnPosition { get; set; }
        /// <summary>
        /// Speed along Direction.
        /// </summary>
        public RandomFloat InitialVelocity { get; set; }
        /// <summary>
        /// Angle of the velocity, added to the emitter's rotation.
        /// </summary>
        public RandomFloat Direction { get; set; }
        public RandomFloat InitialRotation { get; set; }
        /// <summary>
        /// Radians per second.
        /// </summary>
        public RandomFloat AngularVelocity { get; set; }
        public RandomFloat Duration { get; set; }
        public RandomFloat Scale { get; set; }
        public Vector2 Gravity { get; set; }
        /// <summary>
        /// Colour ramp over a particle's life; none is white.
        /// </summary>
        public Color[] Colors { get; set; }
        public Texture2D Texture { get; set; }
        /// <summary>
        /// Drawn in place of Texture when set; it runs once a frame for all particles.
        /// </summary>
        public Animation Animation { get; set; }

        public void Spawn(ParticleEmitter emitter)
        {
            for (int count = SpawnCount.GetValue(); count > 0; count--)
            {
                Particle particle = Pool.Fetch();
                _particles.AddLast(particle.Node);
                Spawn(emitter, particle);
            }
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

        /// <summary>
        /// Ages every particle; one at the end of its life goes back to the pool.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            LinkedListNode<Particle> node = _particles.First;

            if (Animation != null)
            {
                Animation.Update(gameTime);
            }

            while (node != null)
            {
                Particle particle = node.Value;
                // Taken before the particle may be unlinked.
                node = node.Next;
                particle.Timer += elapsed;

                if (particle.Timer >= particle.Duration)
                {
                    _particles.Remove(particle.Node);
                    Pool.Insert(particle);
                }
                else
                {
                    Update(gameTime, particle);
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position)
        {
            foreach (Particle particle in _particles)
            {
                Draw(gameTime, spriteBatch, position, particle);
            }
        }

        protected virtual void Spawn(ParticleEmitter emitter, Particle particle)
        {
            particle.Position = emitter.WorldPosition + Vector2.Transform(SpawnPosition.GetValue(), Matrix.CreateRotationZ(emitter.Rotation));
            particle.Velocity = Vector2.Transform(new Vector2(0, -InitialVelocity.GetValue()),
                Matrix.CreateRotationZ(emitter.Rotation + Direction.GetValue()));
            particle.Rotation = InitialRotation.GetValue();
            particle.AngularVelocity = AngularVelocity.GetValue();
            particle.Duration = Duration.GetValue();
            particle.Timer = 0;
            particle.Color = Vector4.One;
            particle.Scale = Scale.GetValue();
            particle.Data = 0;
        }

        protected virtual void Update(GameTime gameTime, Particle particle)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            particle.Velocity += Gravity * elapsed;
            particle.Position += particle.Velocity * elapsed * 0.001f;
            particle.Rotation += particle.AngularVelocity * elapsed * 0.001f;
        }

        protected virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, Particle particle)
        {
            Vector4 color;
            GetFadeColor(particle, out color);

            if (Animation != null)
            {
                Animation.Draw(gameTime, spriteBatch, position + particle.Position, new Color(color), particle.Rotation, particle.Scale, SpriteEffects.None, 0f);
                return;
            }

            if (Texture == null)
            {
                return;
            }

            spriteBatch.Draw(Texture, position + particle.Position, null, new Color(color), particle.Rotation,
                new Vector2(Texture.Width, Texture.Height) * 0.5f, particle.Scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// The particle's colour times its place on the Colors ramp, faded linearly to nothing
        /// over its life (all channels, for premultiplied alpha).
        /// </summary>
        protected void GetFadeColor(Particle particle, out Vector4 color)
        {
            float life = particle.Timer / particle.Duration;
            color = particle.Color * (1f - life);

            if (Colors != null && Colors.Length > 0)
            {
                float at = life * (Colors.Length - 1);
                int i = (int)at;
                color *= Vector4.Lerp(Colors[i].ToVector4(), Colors[Math.Min(i + 1, Colors.Length - 1)].ToVector4(), at - i);
            }
        }
    }
}
