/*
 * Emits a particle burst when a physics-simulated Mutanimal crosses into the zone's trigger box,
 * and places the emitter relative to that actor. Overlapping tests the actor's previous and
 * current body positions against the trigger box, offset by the zone's Position. Because of this,
 * the burst fires on the frame of entry only, not while the actor stays inside.
 */
using System;
using System.Linq;
using Bismuth.Framework.Mathematics;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;

namespace Mutanimalz.ActiveObjects
{
    public class ParticleEmitZone
        : ActiveObject
    {
        private float _elapsedTime = 0f;

        public Vector2 RelativeToActor { get; set; }
        #region Constructors

        public ParticleEmitZone(MutanimalzGame game)
            : base(game)
        {
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime)
        {
            _elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            base.Update(gameTime);
        }

        #endregion

        #region Trigger

        public override void Overlapping(Actor actor)
        {
            if (IsActivated && actor.SimulatePhysics)
            {
                BoundingBox2D triggerBox = TriggerZone + Position;

                // Requiring the previous position to be outside the box is what limits emission to
                // the crossing frame.
                if (!triggerBox.Contains(actor.Body.PreviousPosition))
                {
                    if ((TriggerZone + Position).Contains(actor.Body.Position) &&
                        actor is Mutanimal &&
                        ParticleEmitter.ParticleEffect != null)
                    {
                        // Set position
                        RelativeToActor = new Vector2(0, 170);
                        // The emitter position is relative to the zone body: an actor at (100, 50)
                        // and a body at (80, 40) give (20, 10) + (0, 170) = (20, 180).
                        ParticleEmitter.Position = actor.Position - Body.Position + RelativeToActor;

                        // Emit
                        ParticleEmitter.Emit();
                    }
                }
            }
        }

        #endregion

        #region Parse parameters

        public override void ParseParameters(string parameters)
        {
        }

        public override bool IsParticleEmitterActivated()
        {
            return false;
        }

        #endregion
    }
}
