/*
 * Draws fading after-images of an actor. Each spawned particle records where the emitter's owning
 * actor was, along with its animation frame, facing, glow and tint at that moment. Particles come
 * from a shared pool and live in a linked list until their timer passes the emitter's duration;
 * then they go back to the pool. Drawing temporarily switches the actor's animation to the stored
 * frame, and its texture to the glow texture for the glow pass, then restores both.
 */
using System.Collections.Generic;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework;
using Bismuth.Framework.Graphics;

namespace Mutanimalz.ParticleEffects
{
    public class TraceParticleEffect : IParticleEffect
    {
        public Pool<Particle> Pool { get; set; }
        public int ParticleCount { get { return _particles.Count; } }

        private LinkedList<Particle> _particles = new LinkedList<Particle>();
        /// <summary>
        /// Snapshot buffer addressed by each particle's Data index; slots are reused after 2000
        /// spawns.
        /// </summary>
        private TraceState[] _buffer = new TraceState[2000];
        private int _bufferCount;

        public void Clear()
        {
            // Returns every live particle to the pool; the snapshot buffer is left as it is.
            while (_particles.Count > 0)
            {
                Particle p = _particles.First.Value;
                _particles.Remove(p.Node);
                Pool.Insert(p);
            }
        }

        public void Spawn(ParticleEmitter emitter)
        {
            var actor = emitter.Owner as GameObjects.Actor;

            // Emitters not owned by an actor, and actors with no current animation, spawn nothing.
            if (actor == null)
                return;

            if (actor.CurrentAnimation == null)
                return;

            Particle p = Pool.Fetch();
            _particles.AddLast(p.Node);

            p.Position = actor.Position;
            p.Velocity = Vector2.Zero;
            p.Rotation = 0f;
            p.AngularVelocity = 0f;
            p.Duration = emitter.Duration;
            p.Timer = 0f;
            p.Color = emitter.Color.ToVector4();
            p.Scale = 1f;
            // Data holds the buffer slot with this particle's snapshot.
            p.Data = _bufferCount;

            _buffer[_bufferCount].Animation = actor.CurrentAnimation;
            _buffer[_bufferCount].FrameIndex = actor.CurrentAnimation.FrameIndex;
            _buffer[_bufferCount].Direction = actor.Direction;
            _buffer[_bufferCount].Glow = actor.Glow;
            _buffer[_bufferCount].GlowTexture = actor.GlowTexture;
            _buffer[_bufferCount].Color = actor.Color.ToVector4();

            _bufferCount++;

            if (_bufferCount >= _buffer.Length)
                _bufferCount = 0;
        }

        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            LinkedListNode<Particle> node = _particles.First;

            while (node != null)
            {
                Particle p = node.Value;
                // Next is read before the particle may be removed, because removal detaches the
                // node.
                node = node.Next;

                p.Timer += dt;

                if (p.Timer > p.Duration)
                {
                    _particles.Remove(p.Node);
                    Pool.Insert(p);
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position)
        {
            foreach (Particle particle in _particles)
            {
                TraceState state = _buffer[particle.Data];
                Animation animation = state.Animation;
                SpriteEffects effects = SpriteEffects.None;

                if (state.Direction == Direction.Left)
                    effects = SpriteEffects.FlipHorizontally;

                // The stored Animation is the actor's own object, so its current frame is saved
                // here and restored after drawing.
                int oldFrameIndex = animation.FrameIndex;
                animation.FrameIndex = state.FrameIndex;

                Vector2 framePosition = new Vector2((int)particle.Position.X, (int)particle.Position.Y);

                // Fades linearly: halfway through its life a particle's colour is multiplied by
                // 0.5 and then by the actor's recorded tint.
                Vector4 fadedColor = particle.Color * (1f - particle.Timer / particle.Duration);

                Color color = new Color(state.Color * fadedColor);
                animation.Draw(gameTime, spriteBatch, framePosition, color, 0, 1f, effects, 0f);

                if (state.GlowTexture != null && state.Glow > 0f)
                {
                    // The glow pass scales the fade by the recorded glow strength instead of the
                    // actor's tint.
                    color = new Color(state.Glow * fadedColor);

                    Texture2D texture = state.Animation.Texture;
                    // The texture is swapped for the glow pass and put back right after, so the
                    // animation keeps its normal texture.
                    state.Animation.Texture = state.GlowTexture;
                    state.Animation.Draw(gameTime, spriteBatch, framePosition, color, 0, 1f, effects, 0f);
                    state.Animation.Texture = texture;
                }

                animation.FrameIndex = oldFrameIndex;
            }
        }

        private struct TraceState
        {
            public int FrameIndex;
            public float Glow;
            public Texture2D GlowTexture;
            public Animation Animation;
            public Direction Direction;
            public Vector4 Color;
        }
    }
}
