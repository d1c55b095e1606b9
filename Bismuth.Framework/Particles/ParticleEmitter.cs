using System;
using Bismuth.Framework.Physics;
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Particles
{
    /// <summary>
    /// Feeds its ParticleEffect: Emit spawns one emission now, Update spawns one every SpawnRate
    /// milliseconds while IsActive. Emissions due within one update are spread along the way from
    /// PreviousPosition to Position, so a fast emitter leaves an even trail.
    /// </summary>
    public class ParticleEmitter
    {
        private float _timer;
        private TimeSpan _lastUpdate;

        public Vector2 Position;

        public ParticleEmitter()
        {
        }

        /// <summary>
        /// An emitter that moves with the body; Position is then relative to it.
        /// </summary>
        public ParticleEmitter(Body parent)
        {
            Parent = parent;
        }

        public Body Parent { get; private set; }
        public Vector2 PreviousPosition { get; set; }
        public Vector2 WorldPosition
        {
            get { return Parent == null ? Position : Parent.Position + Position; }
        }
        public Vector2 Velocity { get; set; }
        public float Rotation { get; set; }
        /// <summary>
        /// Milliseconds between two emissions while active; 0 or less emits nothing on Update.
        /// </summary>
        public float SpawnRate { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Particle life and colour for effects that take them from the emitter.
        /// </summary>
        public float Duration { get; set; }
        public Color Color { get; set; }
        /// <summary>
        /// Whatever the emitter belongs to, for effects that read it.
        /// </summary>
        public object Owner { get; set; }
        public IParticleEffect ParticleEffect { get; set; }

        public void Emit()
        {
            ParticleEffect.Spawn(this);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // An emitter that was not updated on the previous frame starts from where it is now,
            // not from where it was left.
            if (gameTime.TotalGameTime - gameTime.ElapsedGameTime != _lastUpdate)
            {
                PreviousPosition = Position;
            }

            _lastUpdate = gameTime.TotalGameTime;

            if (IsActive && SpawnRate > 0 && ParticleEffect != null)
            {
                Vector2 position = Position;
                _timer += elapsed;

                while (_timer >= SpawnRate)
                {
                    _timer -= SpawnRate;
                    // The emission fell due _timer milliseconds ago.
                    Position = Vector2.Lerp(position, PreviousPosition, _timer < elapsed ? _timer / elapsed : 1f);
                    Emit();
                }

                Position = position;
            }

            PreviousPosition = Position;
        }
    }
}
