/*
 * Simulates a body of liquid that slows and buoys physics-driven actors inside its box and lets a
 * player-controlled Mutanimal jump out of it. Each Update compares every other physics actor's
 * current and previous world boxes with the zone box. Overlap now means the actor is in the
 * liquid; overlap only on the previous step means it has just left. A fast downward entry halves
 * vertical speed and plays the activation sound and particles. Leaving while Up is held launches
 * the Mutanimal upward with the deactivation sound. Thickness can be overridden by the level's
 * parameter string.
 */
using System.Linq;
using Mutanimalz.GameObjects;
using Mutanimalz.Inventories;
using Microsoft.Xna.Framework;
using Bismuth.Framework.Mathematics;
using Mutanimalz.Collision;

namespace Mutanimalz.ActiveObjects
{
    public class LiquidZone : ActiveObject
    {
        public LiquidZone(MutanimalzGame game)
            : base(game)
        {
            // Default buoyancy force; a negative value pushes actors upward.
            Thickness = -0.9f;
        }

        public float Thickness { get; set; }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            foreach (Actor actor in World.Actors)
            {
                if (actor != this && actor.SimulatePhysics)
                {
                    // Local bounding boxes are offset by body positions to get world-space boxes;
                    // the previous-position box detects the crossing frame.
                    BoundingBox2D zoneBox = Body.BoundingBox + Body.Position;
                    BoundingBox2D actorBox = actor.Body.BoundingBox + actor.Body.Position;
                    BoundingBox2D previousActorBox = actor.Body.BoundingBox + actor.Body.PreviousPosition;

                    //Diving in the lake
                    if (zoneBox.Intersects(actorBox))
                    {
                        // The Thickness force is applied only while the actor is not already
                        // rising faster than 100. With the default -0.9 it lifts actors, and a
                        // positive value would pull them down.
                        if (actor.Body.Velocity.Y > -100)
                            actor.Body.Force.Y = Thickness;

                        // Damps horizontal speed by 20% on each frame in the liquid, e.g. 100
                        // becomes 80, then 64.
                        actor.Body.Velocity.X *= 0.8f;

                        // Splashes only on the first overlapping frame, when the previous box was
                        // outside, and only for a fall faster than 150, so slow entries make no
                        // sound or particles.
                        if (!zoneBox.Intersects(previousActorBox) && actor.Body.Velocity.Y > 150)
                        {
                            actor.Body.Velocity.Y *= 0.5f;

                            if (!string.IsNullOrEmpty(ActivationSound))
                                Game.SoundManager.GetCue(ActivationSound).Play();

                            if (ParticleEmitter.ParticleEffect != null)
                            {
                                // The emitter position is relative to the zone, so the actor's
                                // world X is shifted by the zone body's position.
                                ParticleEmitter.Position.X = actor.Position.X - this.Body.Position.X;
                                ParticleEmitter.Emit();
                            }
                        }
                    }
                    //Jumping from the lake
                    else if (zoneBox.Intersects(previousActorBox))
                    {
                        Mutanimal mutanimal = actor as Mutanimal;

                        // Only Mutanimals with Up pressed get the jump; other actors leave the
                        // zone without a push.
                        if (mutanimal != null && mutanimal.Player.Input.Up.IsPressed)
                        {
                            // Sets rather than adds the speed, so the jump is the same whatever
                            // speed the actor left at.
                            mutanimal.Body.Velocity.Y = -240;

                            if (!string.IsNullOrEmpty(DeactivationSound))
                                Game.SoundManager.GetCue(DeactivationSound).Play();

                            if (ParticleEmitter.ParticleEffect != null)
                            {
                                ParticleEmitter.Position.X = actor.Position.X - this.Body.Position.X;
                                ParticleEmitter.Emit();
                            }
                        }
                    }
                }
            }
        }

        public override void ParseParameters(string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                // Invariant culture makes a value like "-0.9" parse with a dot on any system
                // locale. An empty string keeps the constructor default, and a malformed one
                // throws.
                Thickness = float.Parse(parameters, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
