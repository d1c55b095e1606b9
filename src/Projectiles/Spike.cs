/*
 * Flies as a thrown spike, and while deadly it picks one of 16 rotation frames from its velocity.
 * It checks for enemies every frame and hits the first one it overlaps: damage, a stun for
 * Mutanimals, an optional inventory item, then removal. Its first collision with anything ends
 * deadliness. It then either sticks (body disabled) or, after Spin, bounces at half speed while
 * playing its spin animation. A spike stuck in a moving platform is knocked loose as soon as the
 * platform moves. Once not deadly it fades over 2000 ms and removes itself.
 */
using System;
using Microsoft.Xna.Framework;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Graphics;
using Mutanimalz.GameObjects;
using Mutanimalz.Inventories;

namespace Mutanimalz.Projectiles
{
    public class Spike : Projectile
    {
        private bool _isDeadly = true;
        /// <summary>
        /// Milliseconds left after the spike stops being deadly; Draw turns the last 600 ms into a
        /// fade-out.
        /// </summary>
        private float _fade = 2000;
        /// <summary>
        /// The spike stays invisible for its first 20 ms.
        /// </summary>
        private float _hide = 20;

        /// <summary>
        /// An item added to the inventory of an actor the spike hits, unless that actor already
        /// holds one of the same type.
        /// </summary>
        private Inventory _hitApplication;
        private bool _isSpinning;
        /// <summary>
        /// The moving platform the spike is embedded in, if any; movement of this platform is what
        /// triggers Spin.
        /// </summary>
        private MovingPlatform _stuckIn = null;

        public Bismuth.Framework.Graphics.Animation Animation { get; set; }

        public Inventory HitApplication
        {
            get { return _hitApplication; }
            set { _hitApplication = value; }
        }

        public bool IsDeadly
        {
            get { return _isDeadly; }
        }

        public Spike(MutanimalzGame game) : base(game)
        {
            Body.BoundingBox.Min = new Vector2(-1);
            Body.BoundingBox.Max = new Vector2(1);
        }

        public override void LoadContent()
        {
            Animation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Spike", "Spike");
        }

        public override object Clone()
        {
            // Copies owner, position and a fresh animation; hit item and state flags start over.
            return new Spike(Game)
            {
                Owner = Owner,
                Body = { Position = Body.Position, PreviousPosition = Body.PreviousPosition }, 
                Animation = new Bismuth.Framework.Graphics.Animation(Animation)
            };
        }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (_hide > 0)
                _hide -= dt;

            if (_isDeadly)
            {
                // The Y velocity is negated because screen Y grows downward; the angle is then
                // moved into 0..2π.
                float angle = (float) Math.Atan2(-Body.Velocity.Y, Body.Velocity.X);
                if (angle < 0)
                    angle += MathHelper.TwoPi;

                // Rounds to the nearest of 16 frames. Velocity (0, -100), straight up, gives π/2,
                // then 4 + 0.5, which is frame 4. An angle just under 2π rounds to 16 and wraps to
                // 0.
                int index = (int)((angle * 16) / MathHelper.TwoPi + 0.5f);
                if (index < 0) index += 16;
                if (index > 15) index -= 16;

                Animation.FrameIndex = index;

                // Movement happens before the enemy check, so the overlap test uses this frame's
                // position.
                base.Update(gameTime);
                CheckCollision();
            }
            else
            {
                if (_fade > 0)
                {
                    _fade -= dt;

                    if (_isSpinning)
                    {
                        // Spin direction follows the horizontal velocity.
                        if (Body.Velocity.X > 0)
                            Animation.Direction = AnimationDirection.Forward;
                        else
                            Animation.Direction = AnimationDirection.Backwards;

                        Animation.Play();
                        Animation.Update(gameTime);
                    }
                }
                else
                    World.Remove(this);
            }

            // A stuck spike is knocked loose once its platform's position changes between frames.
            if (_stuckIn != null && _stuckIn.Body.Position != _stuckIn.Body.PreviousPosition)
            {
                Spin();
                return;
            }
        }

        public void Spin()
        {
            _stuckIn = null;
            _isDeadly = false;
            _isSpinning = true;
            // Re-enables the body that the collision handlers disabled, so the spike can fall and
            // bounce again.
            Body.IsEnabled = true;
        }

        public override void Killed(Actor other)
        {
            World.Remove(this);
        }

        /// <summary>
        /// On the first impact, deadliness ends. A MovingPlatform is remembered; a null `other`
        /// turns physics off.
        /// </summary>
        public override bool CollisionX(Actor other)
        {
            if (_isDeadly)
            {
                _isDeadly = false;
                _stuckIn = other as MovingPlatform;
                if (other == null)
                    SimulatePhysics = false;

                Game.SoundManager.GetCue("Spiky_Hit_Tiles").Play();
            }

            // Spinning spikes bounce back at half speed; others stop by disabling their body.
            if (_isSpinning)
                Body.Velocity.X = -Body.Velocity.X * .5f;
            else
            {
                Body.IsEnabled = false;
            }
            return true;
        }

        /// <summary>
        /// Same handling as CollisionX, but on the vertical axis.
        /// </summary>
        public override bool CollisionY(Actor other)
        {
            if (_isDeadly)
            {
                _isDeadly = false;
                _stuckIn = other as MovingPlatform;
                if (other == null)
                    SimulatePhysics = false;

                Game.SoundManager.GetCue("Spiky_Hit_Tiles").Play();
            }

            if (_isSpinning)
                Body.Velocity.Y = -Body.Velocity.Y * .5f;
            else
            {
                Body.IsEnabled = false;
            }
            return true;
        }

        private void CheckCollision()
        {
            foreach(Actor actor in World.Actors)
            {
                if(!OwnerAsMutanimal.IsEnemy(actor))
                    continue;

                BoundingBox2D thisBox = Body.BoundingBox + Body.Position;
                BoundingBox2D actorBox = actor.Body.BoundingBox + actor.Body.Position;

                if(thisBox.Intersects(actorBox))
                {
                    actor.TakeDamage(Damage.Spikey_Spike, this);

                    if (actor is Mutanimal)
                        ((Mutanimal)actor).Stun(Damage.Spikey_SpikeStun);

                    if(_hitApplication != null)
                    {
                        // Checked by type, so a second hit never stacks a duplicate item.
                        bool containsType = actor.InventoryContains(_hitApplication.GetType());

                        if(!containsType)
                            actor.Inventory.Add(_hitApplication);
                    }

                    // The return stops the loop, so one spike hits at most one actor.
                    World.Remove(this);
                    return;
                }
            }
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            position += Body.Position;

            Color color = Color.White;

            // A green tint marks spikes that carry an item.
            if (HitApplication != null)
                color = new Color(100, 255, 100);

            if (IsVisible && _hide <= 0)
            {
                Vector2 pos = new Vector2((int)position.X, (int)position.Y);
                // Opacity is _fade / 600 clamped to 0..1: full until 600 ms remain, and 0.5 with
                // 300 ms left.
                Animation.Draw(gameTime, Game.SpriteBatch, pos, color * MathHelper.Clamp((_fade / 600f), 0, 1));
            }
        }
    }
}
