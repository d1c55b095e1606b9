/*
 * Automatic turret that picks the nearest enemy mutanimal each frame, turns its barrel toward it
 * at a fixed rate, and fires Lazer clones in bursts. LoadContent loads the three textures, builds
 * the Lazer template that Shoot clones, and clears any owner. Activate then records the owning
 * mutanimal and its player index, which Update uses to skip that player and, when the owner has a
 * team, its teammates. _rotation, _direction, _cooldown and _shootCounter carry over between
 * frames. Draw reads _direction to place the muzzle and pointer sprites, so the drawn barrel
 * matches the last computed firing direction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Graphics;
using System.Xml.Serialization;
using Bismuth.Framework.Mathematics;
using System;
using Mutanimalz.GameObjects;
using Bismuth.Framework.Helpers;
using Mutanimalz.Projectiles;

namespace Mutanimalz.ActiveObjects
{
    public class Gun : ActiveObject
    {
        Texture2D _gunMuzzle;
        Texture2D _gunPointer;
        /// <summary>
        /// Pivot of the barrel relative to Position; lazers spawn here and the muzzle and pointer
        /// sprites are offset from it.
        /// </summary>
        Vector2 _origin = new Vector2(12, 8);
        Vector2 _gunMuzzleOrigin;
        Vector2 _gunPointerOrigin;
        /// <summary>
        /// Milliseconds left before the next shot; it starts at 5000, so a fresh gun waits five
        /// seconds before its first burst.
        /// </summary>
        float _cooldown = 5000;
        float _rotation;
        Vector2 _direction;
        Lazer _lazerTemplate;
        /// <summary>
        /// Shots fired so far in the current burst; the burst logic at the end of Update reads and
        /// resets it.
        /// </summary>
        int _shootCounter;
        /// <summary>
        /// Mutanimals whose player index equals this are never targeted; it is 0 until Activate
        /// sets it.
        /// </summary>
        int _playerIndex;


        public Gun(MutanimalzGame game)
            : base(game)
        {

        }

        public override void LoadContent()
        {
            base.LoadContent();

            Texture = Game.Content.Load<Texture2D>("Textures/ActiveObjects/Gun");
            _gunMuzzle = Game.Content.Load<Texture2D>("Textures/ActiveObjects/GunMuzzle");
            _gunPointer = Game.Content.Load<Texture2D>("Textures/ActiveObjects/GunPointer");
            _gunMuzzleOrigin = new Vector2(_gunMuzzle.Width, _gunMuzzle.Height) * 0.5f;
            _gunPointerOrigin = new Vector2(_gunPointer.Width, _gunPointer.Height) * 0.5f;
            _lazerTemplate = new Lazer(Game);
            _lazerTemplate.LoadContent();

            // Reset to unowned, so any mutanimal whose player index is not 0 qualifies as a target
            // until Activate runs.
            Owner = null;
            _playerIndex = 0;

            // Points the barrel along _rotation (0 gives (1, 0), to the right) so Draw has a
            // direction before the first Update.
            _direction.X = (float)Math.Cos(_rotation);
            _direction.Y = (float)Math.Sin(_rotation);
        }

        public override void Activate(Actor actor)
        {
            // Only a Mutanimal becomes the owner; any other actor still activates the gun but
            // leaves Owner and the player index unchanged.
            Mutanimal mutanimal = actor as Mutanimal;
            if (mutanimal != null)
            {
                Owner = actor;
                _playerIndex = mutanimal.Player.PlayerIndex;
            }

            base.Activate(actor);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            Vector2 origin = Position + _origin;

            // Track the nearest mutanimal.
            Mutanimal nearestMutanimal = null;
            float nearestDistance = float.PositiveInfinity;
            foreach (var actor in World.Actors)
            {
                Mutanimal mutanimal = actor as Mutanimal;
                if (mutanimal != null)
                {
                    if (mutanimal.Player.PlayerIndex != _playerIndex)
                    {
                        // With no owner, or an owner on Team.None, every other player is a target;
                        // otherwise the owner's teammates are skipped.
                        if (Owner == null || Owner.Team == Team.None || Owner.Team != mutanimal.Team)
                        {
                            Vector2 mutanimalOrigin = mutanimal.Body.BoundingBox.Center() + mutanimal.Body.Position;
                            // Squared distance avoids a square root and still orders the
                            // candidates correctly.
                            float mutanimalDistance = Vector2.DistanceSquared(origin, mutanimalOrigin);

                            if (mutanimalDistance < nearestDistance)
                            {
                                nearestMutanimal = mutanimal;
                                nearestDistance = mutanimalDistance;
                            }
                        }
                    }
                }
            }

            if (nearestMutanimal != null)
            {
                // Move the gun barrel a bit to the nearest mutanimal.
                Vector2 direction = nearestMutanimal.Body.BoundingBox.Center() + nearestMutanimal.Body.Position - origin;
                float nearestRotation = (float)Math.Atan2(direction.Y, direction.X);

                // Turns at 0.003 radians per millisecond and snaps to the target angle if a step
                // overshoots; at 16 ms per frame that is 0.048 rad, about 33 frames for a quarter
                // turn.
                if (_rotation < nearestRotation)
                {
                    _rotation += 3.00E-3f * dt;
                    if (_rotation > nearestRotation)
                    {
                        _rotation = nearestRotation;
                    }
                }
                else if (_rotation > nearestRotation)
                {
                    _rotation -= 3.00E-3f * dt;
                    if (_rotation < nearestRotation)
                    {
                        _rotation = nearestRotation;
                    }
                }
            }

            // About 132 degrees either side of pointing right; neither the drawn barrel nor any
            // shot goes beyond it.
            float clamp = 2.3f;

            // _rotation itself stays unwrapped; only the copy used for the direction is wrapped
            // into -pi..pi and then clamped.
            float wrappedRotation = MathHelper.WrapAngle(_rotation);
            float clampedRotation = MathHelper.Clamp(wrappedRotation, -clamp, clamp);
            _direction.X = (float)Math.Cos(clampedRotation);
            _direction.Y = (float)Math.Sin(clampedRotation);


            // Wait
            if (_cooldown > 0)
            {
                // The frame on which the cooldown runs out still returns, so the earliest shot
                // comes on the following frame.
                _cooldown -= dt;
                return;
            }

            // Don't shoot above or below.
            if (wrappedRotation < clamp && wrappedRotation > -clamp)
            {
                Game.SoundManager.GetCue("Lazer").Play();

                Shoot(1000);
                // Counter values 0, 1 and 2 each fire and then wait 200 ms; the shot at counter 3
                // waits 2000 ms and resets the counter, so a burst is four shots.
                if (_shootCounter < 3)
                {
                    _cooldown = 200;
                    _shootCounter++;
					return;
				}
                else
                {
                    _cooldown = 2000;
                    _shootCounter = 0;
                }

            }
        }

        private void Shoot(float speed)
        {
            // Each shot is a clone of the template built in LoadContent, placed at the barrel
            // pivot and sent along the clamped direction.
            Lazer lazer = (Lazer)_lazerTemplate.Clone();
            lazer.Position = Position + _origin;
            lazer.Body.Velocity = _direction * speed;
            World.Add(lazer);
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            // Rounded to whole pixels so the base sprite and the two offset parts line up on the
            // same pixel grid.
            Vector2 drawPosition = Vector2Helper.Round(position + Position);

            Game.SpriteBatch.Draw(Texture, drawPosition, Color.White);
            // The muzzle is centred 6 pixels along the firing direction from the pivot and the
            // pointer 9 pixels; with direction (0, 1) they sit 6 and 9 pixels below it.
            Game.SpriteBatch.Draw(_gunMuzzle, drawPosition + _origin + Vector2Helper.Round(_direction * 6), null, Color.White, 0, _gunMuzzleOrigin, 1, SpriteEffects.None, 0);
            Game.SpriteBatch.Draw(_gunPointer, drawPosition + _origin + Vector2Helper.Round(_direction * 9), null, Color.White, 0, _gunPointerOrigin, 1, SpriteEffects.None, 0);
        }
    }
}
