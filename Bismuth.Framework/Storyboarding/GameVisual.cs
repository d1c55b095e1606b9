using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework.Storyboarding
{
    /// <summary>
    /// A texture (or none) at Position, scaled, in its parent's space, with its children drawn
    /// after it. Color is used as given (premultiplied, as SpriteBatch expects).
    /// </summary>
    public class GameVisual : IGameVisual
    {
        public string Name { get; set; }
        public Texture2D Texture { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 Origin { get; set; }
        public Color Color { get; set; }
        public float Scale { get; set; }
        public bool IsVisible { get; set; }
        public GameVisual Parent { get; set; }
        public List<IGameVisual> Children { get; private set; }

        /// <summary>
        /// Maps a point of this visual's space (its children's positions) to the screen.
        /// </summary>
        public Matrix WorldTransform
        {
            get
            {
                Matrix local = Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position.X, Position.Y, 0);
                return Parent == null ? local : local * Parent.WorldTransform;
            }
        }

        public GameVisual()
        {
            Color = Color.White;
            Scale = 1;
            IsVisible = true;
            Children = new List<IGameVisual>();
        }

        public IGameVisual Find(string name)
        {
            if (Name == name)
            {
                return this;
            }

            foreach (IGameVisual child in Children)
            {
                IGameVisual found = child.Find(name);

                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (!IsVisible)
            {
                return;
            }

            if (Texture != null)
            {
                Matrix world = WorldTransform;
                spriteBatch.Draw(Texture, new Vector2(world.M41, world.M42), null, Color, 0f, Origin, world.M11, SpriteEffects.None, 0f);
            }

            foreach (IGameVisual child in Children)
            {
                child.Draw(spriteBatch);
            }
        }
    }
}
