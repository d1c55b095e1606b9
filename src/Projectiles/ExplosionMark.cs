/*
 * An actor without physics that draws a fading mark on the world's main tile map and removes
 * itself from the world once its Time countdown, in milliseconds, reaches zero. Draw uses the
 * Animation when one is set, and otherwise the Texture with Origin.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Storyboarding;
using Bismuth.Framework.Graphics;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Projectiles
{
    public class ExplosionMark : Actor
    {
        public Animation Animation
        {
            get;
            set;
        }
        public float Time
        {
            get;
            set;
        }
        public void SetOriginCenter()
        {
            Origin = new Vector2(Texture.Width, Texture.Height) * 0.5f;
            // Truncating keeps the origin on whole pixels: a 15×9 texture gives 7.5,4.5, then 7,4.
            Origin = new Vector2((int)Origin.X, (int)Origin.Y);
        }
        public ExplosionMark(MutanimalzGame game)
            : base(game)
        {
            SimulatePhysics = false;
           
        }

        /// <summary>
        /// Declared with new, so it hides the base Clone and is chosen only when called through an
        /// ExplosionMark reference.
        /// </summary>
        public new Actor Clone()
        {
            var clone = new ExplosionMark(Game);
            clone.Texture = Texture;
            clone.Origin = Origin;
            clone.Color = Color;
            clone.Time = Time;
            if (Animation != null)
                clone.Animation = new Animation(Animation);
            return clone;
        }
        public override void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            Time -= elapsed;
            if (Time <= 0)
            {
                World.Remove(this);
            }
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            // Opacity follows the time left over 4000 ms, capped at half: 3000 ms left gives 0.5,
            // and 1000 ms gives 0.25.
            float opacity = Time / 4000;
            if (opacity > .5f)
                opacity = .5f;
            // Rounding down to whole pixels keeps the mark on the pixel grid.
            var drawPosition = new Vector2((int)Position.X, (int)Position.Y);
            if (Animation != null)
            {
                TileMapHelper.Draw(gameTime, Game.SpriteBatch, World.MainLayer.TileMap, Animation, drawPosition, Color * opacity);
            }
              
            else
                TileMapHelper.Draw(gameTime, Game.SpriteBatch, World.MainLayer.TileMap, Texture, drawPosition, null, Origin, Color * opacity);

        }
    }

}
