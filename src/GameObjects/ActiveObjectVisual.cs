/*
 * Holds an active object's sprite or animation with its drawing settings and draws it with or
 * without a clipping box. Update only advances the animation. Draw adds the stored Origin to the
 * caller's origin and, when clipping is on, cuts a plain texture down to the part inside
 * ClippingBox.
 */
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Collision;
using Mutanimalz.Scenes;

namespace Mutanimalz.GameObjects
{
    public class ActiveObjectVisual
    {
        public Texture2D Texture { get; set; }
        public Animation Animation { get; set; }
        public Vector2 Origin { get; set; }
        public SpriteEffects SpriteEffects { get; set; }
        public ActivationState ActivationState { get; set; }
        public OverlappingState OverlappingState { get; set; }
        public bool StopAnimationWhenDeactivated { get; set; }
        public CollisionMask CollisionMask { get; set; }

        public bool UseClipping { get; set; }
        public BoundingBox2D ClippingBox { get; set; }

        public void Update(GameTime gameTime)
        {
            if (Animation != null)
            {
                Animation.Update(gameTime);
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, Vector2 origin, float rotation)
        {
            origin += Origin;
            if (UseClipping == true)
            {
                if (Animation != null)
                {

                    Animation.Draw(gameTime, spriteBatch, position, ClippingBox, Color.White, rotation, origin, 1.0f, SpriteEffects, 0.0f);

                    
                }
                else if (Texture != null)
                {
                    // This is the texture's box in world space: a 32x32 texture at position
                    // (100,50) with origin (16,16) spans (84,34)-(116,66).
                    BoundingBox2D boundingBox = new BoundingBox2D(0.0f, 0.0f, Texture.Width, Texture.Height);
                    boundingBox += position; 
                    boundingBox -= origin;

                    BoundingBox2D intersect = boundingBox.Intersection(ClippingBox);
                    
                    intersect += origin;

                    // With ClippingBox (90,0)-(200,60) the overlap is (90,34)-(116,60). Adding the
                    // origin back and subtracting position gives source region (6,0)-(32,26),
                    // which is drawn at (106,50) so that its top-left lands at (90,34).
                    Rectangle rectangle = (intersect - position).ToRectangle();

                    // A texture wholly outside the clip gives an empty rectangle and nothing is
                    // drawn. Rotation is not applied on this path.
                    if (rectangle.Width > 0 && rectangle.Height > 0)
                        spriteBatch.Draw(Texture, intersect.Min, rectangle, Color.White, 0.0f, origin, 1.0f, SpriteEffects, 0.0f);
                }
            }
            else
            {
                if (Animation != null)
                {
                    Animation.Draw(gameTime, spriteBatch, position, Color.White, rotation, origin, 1.0f, SpriteEffects, 0.0f);
                }
                else if (Texture != null)
                {
                    spriteBatch.Draw(Texture, position, null, Color.White, rotation, origin, 1.0f, SpriteEffects, 0.0f);
                }
            }

            
        }

    }
}
