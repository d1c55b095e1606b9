using System;
using System.Collections.Generic;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Inventories;

namespace Mutanimalz.GameObjects
{
    /// <summary>
    /// Base of every world object: a physics body, a look (animation or texture) and the items it
    /// carries. The World sets World, drives Update and Draw, and calls the collision hooks.
    /// </summary>
    public class Actor : IGameObject
    {
        public Actor(MutanimalzGame game)
        {
            Game = game;
            Body = new Body { Owner = this };
            Inventory = new List<Inventory>();
            Color = Color.White;
            Opacity = 1f;
            IsVisible = true;
            SimulatePhysics = true;
            Direction = Direction.Right;
        }

        public MutanimalzGame Game { get; private set; }
        public World World { get; set; }
        public Body Body { get; private set; }

        /// <summary>
        /// The body's position; writing it moves the body.
        /// </summary>
        public Vector2 Position
        {
            get { return Body.Position; }
            set { Body.Position = value; }
        }

        public Vector2 Origin { get; set; }
        public Texture2D Texture { get; set; }
        public Color Color { get; set; }
        public float Opacity { get; set; }
        public bool IsVisible { get; set; }
        public float Glow { get; set; }
        public Texture2D GlowTexture { get; set; }
        public Team Team { get; set; }
        public Direction Direction { get; set; }
        public Movement Movement { get; set; }
        public Movement PreviousMovement { get; set; }
        public bool SimulatePhysics { get; set; }
        public bool PrevDraw { get; set; }
        public bool PostDraw { get; set; }
        public Actor Owner { get; set; }
        public bool CanTakeDamage { get; set; }
        public bool IsFixed { get; set; }
        public bool IgnoreCollisionMasks { get; set; }

        /// <summary>
        /// Carried items; the actor makes itself their Owner and updates and draws them.
        /// </summary>
        public List<Inventory> Inventory { get; private set; }

        public Animation CurrentAnimation { get; private set; }

        /// <summary>
        /// While set, ChangeAnimation keeps the current animation.
        /// </summary>
        public bool IgnoreAnimationChange { get; set; }

        public bool InventoryContains<T>()
        {
            return Inventory.Exists(item => item is T);
        }

        public bool InventoryContains(Type inventoryType)
        {
            return Inventory.Exists(inventoryType.IsInstanceOfType);
        }

        /// <summary>
        /// Switches to another animation and plays it on from where it stopped, from the start
        /// if it had finished; asking for the current one changes nothing.
        /// </summary>
        public void ChangeAnimation(Animation animation)
        {
            if (IgnoreAnimationChange || animation == CurrentAnimation)
                return;

            CurrentAnimation = animation;
            if (animation.State == AnimationState.Finished)
                animation.Reset();
            animation.Play();
        }

        public virtual void LoadContent()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
            if (CurrentAnimation != null)
                CurrentAnimation.Update(gameTime);

            // Backwards, because an item may remove itself while it updates.
            for (int i = Inventory.Count - 1; i >= 0; i--)
            {
                Inventory item = Inventory[i];
                item.Owner = this;
                item.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws the current animation, or else the texture, at Position plus the layer offset,
        /// mirrored when facing left, then the glow pass; items marked DrawBehind go first, the
        /// others last.
        /// </summary>
        public virtual void Draw(GameTime gameTime, Vector2 position)
        {
            if (!IsVisible)
                return;

            DrawInventory(gameTime, position, true);

            Vector2 p = position + Position;
            p = new Vector2((int)p.X, (int)p.Y);
            Color color = Color * Opacity;
            SpriteEffects effects = Direction == Direction.Left ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

            if (CurrentAnimation != null)
            {
                CurrentAnimation.Draw(gameTime, Game.SpriteBatch, p, color, 0f, 1f, effects, 0f);

                if (GlowTexture != null && Glow > 0f)
                {
                    Texture2D texture = CurrentAnimation.Texture;
                    CurrentAnimation.Texture = GlowTexture;
                    CurrentAnimation.Draw(gameTime, Game.SpriteBatch, p, Color.White * (Glow * Opacity), 0f, 1f, effects, 0f);
                    CurrentAnimation.Texture = texture;
                }
            }
            else if (Texture != null)
            {
                Game.SpriteBatch.Draw(Texture, p, null, color, 0f, Origin, 1f, effects, 0f);
            }

            DrawInventory(gameTime, position, false);
        }

        private void DrawInventory(GameTime gameTime, Vector2 position, bool behind)
        {
            foreach (Inventory item in Inventory)
            {
                if (item.DrawBehind == behind)
                    item.Draw(gameTime, position);
            }
        }

        /// <summary>
        /// Called by the collision manager when a horizontal move is blocked (other is null for
        /// tiles, borders and masks). Returning false makes the manager stop the X velocity.
        /// </summary>
        public virtual bool CollisionX(Actor other)
        {
            return false;
        }

        /// <summary>
        /// As CollisionX; a blocked fall means the actor stands on the ground.
        /// </summary>
        public virtual bool CollisionY(Actor other)
        {
            if (Body.Velocity.Y >= 0f)
                Movement = Movement.Ground;

            return false;
        }

        public virtual void TakeDamage(float amount, Actor other)
        {
        }

        /// <summary>
        /// Every carried item may lower the damage (shields).
        /// </summary>
        public virtual float ReduceDamage(float amount, Actor other)
        {
            foreach (Inventory item in Inventory)
                amount = item.ReduceDamage(amount, other);

            return amount;
        }

        public virtual void Killed(Actor other)
        {
        }

        /// <summary>
        /// Called by World.Remove while World is still set.
        /// </summary>
        public virtual void Destroyed()
        {
        }
    }
}
