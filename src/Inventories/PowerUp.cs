/*
 * Pickup item with two states, chosen by whether Owner is set. Unowned, it animates with a shine
 * and checks every mutanimal for box overlap. The first one touched takes it: the item leaves the
 * world, and either refreshes a held item of the same type or joins that mutanimal's inventory. A
 * loose item with no spawner expires after a timeout in a puff of particles. Once owned, Update
 * counts Duration down and then calls ResetOwner and removes the item, while Draw draws nothing.
 * CollisionY keeps a loose item bouncing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Helpers;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Graphics;
using Mutanimalz.GameObjects;
using Bismuth.Framework.Mathematics;
using Mutanimalz.ActiveObjects;

namespace Mutanimalz.Inventories
{
    public class PowerUp : Inventory
    {
        public PowerUp(MutanimalzGame game)
            : base(game)
        {
            Body.BoundingBox = new BoundingBox2D(-8, 8);
        }
		
        public Animation Animation { get; set; }

        public Animation Shine { get; set; }

        public Mutanimal OwnerAsMutanimal
        {
            get { return Owner as Mutanimal; }
        }

        public float Duration { get; set; }

        public bool CanDrop { get; set; }

        public PowerUpSpawner PowerUpSpawner { get; set; }

        /// <summary>
        /// Milliseconds a loose power-up with no spawner stays on the ground before it vanishes.
        /// </summary>
        float _dropTimeOut = 10000;

        ParticleEmitter _emitter = new ParticleEmitter();
        
        public override void LoadContent()
        {
            Shine = Game.XmlContent.Load<Animation>("Animations/PowerUps", "Shine", true);
        }

        /// <summary>
        /// The base returns no copy; subclasses such as SpeedPowerUp override Clone with a real
        /// one.
        /// </summary>
        public override object Clone()
		{
			return null;
		}

		public override void ResetOwner()
		{

		}

		public override bool CollisionY(Actor other)
        {
            base.CollisionY(other);

            // Bounces: any downward velocity on vertical contact is replaced by 150 units upward.
            if (Body.Velocity.Y > 0)
            {
                Body.Velocity.Y = -150;
            }

            return true;
		}

		public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (Owner == null)
            {
                if (CurrentAnimation != Animation)
                {
                    ChangeAnimation(Animation);
                }

                Shine.Play();
                Shine.Update(gameTime);

                foreach (Actor actor in World.Actors)
                {
                    Mutanimal mutanimal = actor as Mutanimal;
                    if (mutanimal != null)
                    {
                        // Both boxes are local to their bodies, so each is shifted by its body
                        // position before the overlap test.
                        var powerUpBox = Body.BoundingBox + Body.Position;
                        var mutanimalBox = mutanimal.Body.BoundingBox + mutanimal.Body.Position;

                        if (powerUpBox.Intersects(mutanimalBox))
                        {
                            World.Remove(this);
                            PowerUpSpawner = null;

                            Game.SoundManager.GetCue("PowerUp").Play();
                            PowerUp heldPowerUp = null;

                            // Looks for a held item of exactly the same runtime type; different
                            // subclasses do not match each other.
                            for (int i = 0; i < mutanimal.Inventory.Count; i++)
                            {
                                if (mutanimal.Inventory[i].GetType() == GetType())
                                {
                                    heldPowerUp = (PowerUp)mutanimal.Inventory[i];
                                    break;
                                }
                            }

                            if (heldPowerUp != null)
                            {
                                // Stacking only resets the held item's timer to this one's
                                // Duration; durations are not added, and this instance is not
                                // kept, having already left the world.
                                heldPowerUp.Duration = Duration;
                            }
                            else
                            {
                                // Parked far off-screen while held; Draw also skips owned
                                // power-ups.
                                Position = new Vector2(-9999);
                                mutanimal.Inventory.Add(this);
                            }

                            // Only the first overlapping mutanimal in the actor list gets the
                            // item.
                            break;
                        }
                    }
                }

                // Counts down only while still in a world and not tied to a spawner; 10000 ms at
                // 16 ms per frame is 625 frames.
                if (World != null && PowerUpSpawner == null)
                {
                    _dropTimeOut -= dt;

                    if (_dropTimeOut <= 0)
                    {
                        Emit();
                        World.Remove(this);
                    }
                }
            }
            else
            {
                if (PowerUpSpawner != null)
                {
                    PowerUpSpawner = null;
                }

                // Held: Duration runs down in milliseconds, and at zero ResetOwner runs before the
                // item leaves the inventory.
                Duration -= dt;
                if (Duration <= 0)
                {
                    ResetOwner();
                    Owner.Inventory.Remove(this);
                }
            }

            base.Update(gameTime);
        }

        private void Emit()
        {
            // Three emissions of the scene's Disappear effect at the current position.
            _emitter.ParticleEffect = Game.BattleScene.ParticleEffects.Disappear;
            _emitter.Position = Position;
            for (int i = 0; i < 3; i++)
            {
                _emitter.Emit();
            }
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            if (Owner != null)
                return;

            position += Body.Position;

			// Truncated to whole pixels before drawing.
			Vector2 drawPosition = new Vector2((int)position.X, (int)position.Y);
            Animation.Draw(gameTime, Game.SpriteBatch, drawPosition, Color * Opacity, 0, 1, SpriteEffects.None, 0);
            Shine.Draw(gameTime, Game.SpriteBatch, drawPosition, Color * Opacity, 0, 1, SpriteEffects.None, 0);
        }
    }
}
