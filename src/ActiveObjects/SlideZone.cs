/*
 * Drives grounded, physics-simulated actors along the X axis while they overlap the zone, until
 * their X velocity reaches MaxSlideSpeed. It also emits particles at the actor while the actor
 * moves right. ParseParameters sets the slide force and the cap. IsParticleEmitterActivated
 * returns false, so emission happens only through the explicit Emit call in Overlapping.
 */
using System;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Mutanimalz.GameObjects;
using Mutanimalz.Scenes;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Physics;

namespace Mutanimalz.ActiveObjects
{
    public class SlideZone : ActiveObject
    {
        private float _elapsedTime;

        public SlideZone(MutanimalzGame game) : base(game)
        {
        }

        /// <summary>
        ///     X-axis force to add to an actor.
        /// </summary>
        public float SlideFactor { get;set; }

        /// <summary>
        ///     Max speed.
        /// </summary>
        public float MaxSlideSpeed { get; set; }

        public override void Update(GameTime gameTime)
        {
            _elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            base.Update(gameTime);
        }

        public override void Overlapping(Actor actor)
        {
            if (this.IsActivated)
            {
                // The cap is compared with the signed X velocity, not the speed, so an actor
                // moving left always passes this test.
                if (actor.SimulatePhysics &&
                    actor.Movement == Movement.Ground && actor.Body.Velocity.X < this.MaxSlideSpeed)
                {
                    // The force is assigned, not added, so it replaces whatever X force the
                    // actor's body held before this call.
                    actor.Body.Force.X = this.SlideFactor;

                    if (this.ParticleEmitter.ParticleEffect != null && actor.Body.Velocity.X > 0f)
                    {
                        // The actor's position is made relative to the zone body's position before
                        // emitting.
                        this.ParticleEmitter.Position = actor.Position - this.Body.Position;
                        this.ParticleEmitter.Emit();
                    }
                }
            }
        }

        /// <summary>
        ///     Parse a list of parameters for this zone.<br/>
        ///     The parameters are separated by semi-colon ';'
        ///     
        ///     Parameter1: Slide factor<br/>
        ///     Parameter2: Maximum speed<br/>
        /// </summary>
        /// <param name="parameters"></param>
        public override void ParseParameters(string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                var split = parameters.Split(';');
                this.SlideFactor = float.Parse(split[0], CultureInfo.InvariantCulture);
                
                if (split.Length > 1)
                {
                    this.MaxSlideSpeed = float.Parse(split[1], CultureInfo.InvariantCulture);
                }
            }
        }

        public override bool IsParticleEmitterActivated()
        {
            return false;
        }
    }
}
