using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework.Graphics
{
    /// <summary>
    /// Frames of a texture shown one after another at FPS frames per second, forward or backwards,
    /// looping or played once. A new or reset animation is Idle on its first frame; Play starts it
    /// (a finished one stays finished until Reset); played once it stops on its last frame as
    /// Finished. Draw shows the current frame and never advances it.
    /// </summary>
    public class Animation
    {
        private float _frameTime;

        public Texture2D Texture { get; set; }
        public AnimationFrame[] Frames { get; private set; }
        public Vector2 Origin { get; set; }
        public float FPS { get; set; }
        public bool Loop { get; set; }
        public AnimationDirection Direction { get; set; }
        public int FrameIndex { get; set; }
        public AnimationState State { get; private set; }

        public Animation(Texture2D texture, AnimationFrame[] frames)
        {
            Texture = texture;
            Frames = frames;
            State = AnimationState.Idle;
        }

        /// <summary>
        /// A copy with its own playback state; the frames are shared.
        /// </summary>
        public Animation(Animation source)
        {
            Texture = source.Texture;
            Frames = source.Frames;
            Origin = source.Origin;
            FPS = source.FPS;
            Loop = source.Loop;
            Direction = source.Direction;
            FrameIndex = source.FrameIndex;
            State = source.State;
            _frameTime = source._frameTime;
        }

        public void Play()
        {
            if (State != AnimationState.Finished)
            {
                State = AnimationState.Started;
            }
        }

        /// <summary>
        /// Pauses on the current frame.
        /// </summary>
        public void Stop()
        {
            State = AnimationState.Idle;
        }

        /// <summary>
        /// Back to the first frame of the direction (the last one backwards), Idle.
        /// </summary>
        public void Reset()
        {
            FrameIndex = Direction == AnimationDirection.Forward ? 0 : Frames.Length - 1;
            _frameTime = 0;
            State = AnimationState.Idle;
        }

        public void Update(GameTime gameTime)
        {
            if (State != AnimationState.Started)
            {
                return;
            }

            _frameTime += (float)gameTime.ElapsedGameTime.TotalSeconds * FPS;

            while (_frameTime >= 1 && State == AnimationState.Started)
            {
                _frameTime -= 1;
                int next = FrameIndex + (Direction == AnimationDirection.Forward ? 1 : -1);

                if (next >= 0 && next < Frames.Length)
                {
                    FrameIndex = next;
                }
                else if (Loop)
                {
                    FrameIndex = next < 0 ? Frames.Length - 1 : 0;
                }
                else
                {
                    State = AnimationState.Finished;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, Color color)
        {
            Draw(gameTime, spriteBatch, position, color, 0f, Origin, 1f, SpriteEffects.None, 0f);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects effects, float layerDepth)
        {
            Draw(gameTime, spriteBatch, position, Color.White, 0f, Origin, 1f, effects, layerDepth);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, Color color, float rotation, float scale, SpriteEffects effects, float layerDepth)
        {
            Draw(gameTime, spriteBatch, position, color, rotation, Origin, scale, effects, layerDepth);
        }

        /// <summary>
        /// The given origin stands in for the animation's Origin; the frame's origin is added.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            AnimationFrame frame = Frames[FrameIndex];
            spriteBatch.Draw(Texture, position, frame.Rectangle, color, rotation, origin + frame.Origin, scale, effects, layerDepth);
        }

        /// <summary>
        /// Draws only the part of the frame inside clippingBox (world space, rotation ignored).
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, BoundingBox2D clippingBox, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            AnimationFrame frame = Frames[FrameIndex];
            Rectangle source = frame.Rectangle;
            origin += frame.Origin;

            BoundingBox2D bounds = new BoundingBox2D(Vector2.Zero, new Vector2(source.Width, source.Height) * scale) + (position - origin * scale);
            BoundingBox2D visible = bounds.Intersection(clippingBox);
            Vector2 min = (visible.Min - bounds.Min) / scale;
            Vector2 size = (visible.Max - visible.Min) / scale;

            if (size.X > 0 && size.Y > 0)
            {
                Rectangle part = new Rectangle(source.X + (int)min.X, source.Y + (int)min.Y, (int)size.X, (int)size.Y);
                spriteBatch.Draw(Texture, position, part, color, rotation, origin - new Vector2((int)min.X, (int)min.Y), scale, effects, layerDepth);
            }
        }
    }
}
