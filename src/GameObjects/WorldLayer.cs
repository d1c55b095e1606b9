/*
 * Manages one scrolling layer whose tile map, doodads and particle effects all share a single
 * offset. Update moves that offset by Velocity per second and wraps it into the range 0 to Size on
 * the axes LoopMode selects. It then updates the tile map, the doodads and the effects, in that
 * order. Draw snaps the offset to whole units and draws all three against a fixed 640 by 352
 * rectangle. Doodads past a midpoint are drawn one layer size back.
 */
using System.Collections.Generic;

using Bismuth.Framework.Particles;
using Bismuth.Framework.TileMapFramework;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.GameObjects
{
    public class WorldLayer
    {
        public World World
        {
            get;
            internal set;
        }

        public bool IsMainLayer
        {
            get;
            set;
        }

        public Vector2 Position;
        public Vector2 Velocity;

        private Color _color = Color.White;
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public LoopMode LoopMode
        {
            get;
            set;
        }

        public Vector2 Size;

        public TileMap TileMap
        {
            get;
            set;
        }

        private List<Doodad> _doodads = new List<Doodad>();
        public List<Doodad> Doodads
        {
            get { return _doodads; }
        }

        private List<IParticleEffect> _particleEffects = new List<IParticleEffect>();
        public List<IParticleEffect> ParticleEffects
        {
            get { return _particleEffects; }
        }

        public void Update(GameTime gameTime)
        {
            float deltaTimeMs = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Velocity is in units per second, because deltaTimeMs * 0.001 turns milliseconds into
            // seconds; at 60 units/s a 16 ms frame moves the layer 0.96 units.
            Position += Velocity * deltaTimeMs * 0.001f;

            if (LoopMode == LoopMode.X || LoopMode == LoopMode.XY)
            {
                // C# % keeps the sign of the dividend, so a negative offset needs Size added: with
                // Size.X 800, -50 % 800 is -50, which becomes 750. Size must be nonzero on a
                // looping axis, since float % by zero gives NaN.
                Position.X %= Size.X;
                if (Position.X < 0)
                {
                    Position.X += Size.X;
                }
            }

            if (LoopMode == LoopMode.Y || LoopMode == LoopMode.XY)
            {
                Position.Y %= Size.Y;
                if (Position.Y < 0)
                {
                    Position.Y += Size.Y;
                }
            }

            if (TileMap != null)
            {
                TileMap.Update(gameTime);
            }

            foreach (Doodad doodad in _doodads)
            {
                doodad.Update(gameTime);
            }

            foreach (IParticleEffect effect in _particleEffects)
            {
                effect.Update(gameTime);
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Rectangle bounds = new Rectangle(0, 0, 640, 352);

            Vector2 pos = new Vector2((int)(Position.X), (int)(Position.Y));

            if (TileMap != null)
            {
                TileMap.Draw(spriteBatch, pos, bounds, Color);
            }

            Vector2 mid = (new Vector2(bounds.Width, bounds.Height) + Size) * 0.5f;

            foreach (Doodad doodad in _doodads)
            {
                Vector2 doodadPosition = pos;
                // mid is half of the bounds size plus Size. With bounds width 640 and Size.X 1280,
                // mid.X is 960, so a doodad at 900 with Position.X 200 (sum 1100) is drawn one
                // layer width to the left. This check runs whatever LoopMode is.
                if (doodad.Position.X + Position.X > mid.X)
                {
                    doodadPosition.X -= Size.X;
                }
                if (doodad.Position.Y + Position.Y > mid.Y)
                {
                    doodadPosition.Y -= Size.Y;
                }

                doodad.Draw(gameTime, spriteBatch, doodadPosition, Color);
            }

            foreach (IParticleEffect effect in _particleEffects)
            {
                effect.Draw(gameTime, spriteBatch, pos);
            }
        }
    }
}
