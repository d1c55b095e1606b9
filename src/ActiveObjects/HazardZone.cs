/*
 * Damages physics-simulated actors that overlap the zone, at most once per Tick interval. Update
 * decides each frame whether this is a damage frame and advances the timer. Overlapping then
 * applies Damage to overlapping actors only on frames that Update marked. ParseParameters sets
 * Damage and an optional Tick from a semicolon-separated list.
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
    public class HazardZone : ActiveObject
    {
        private float _timer;
        private bool _takeDamage;

        public HazardZone(MutanimalzGame game) : base(game)
        {
            this.Damage = 10f;
            this.Tick = 1000f;
        }

        public float Damage { get; set; }

        /// <summary>
        ///     The time it takes for Damage to occur.
        /// </summary>
        public float Tick { get; set; }

        public override void Update(GameTime gameTime)
        {
            var elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // The timer starts at 0, so the first frame is a damage frame and Tick is added (0
            // becomes 1000). It then drops by the frame time until it reaches 0 or below. Because
            // Tick is added to the leftover negative value, lateness carries over: at -10 the
            // timer becomes 990.
            _takeDamage = _timer <= 0f;
            if (_takeDamage)
            {
                _timer += this.Tick;
            }
            else
            {
                // On a damage frame the elapsed time is not subtracted, so that frame's time is
                // not counted against the next tick.
                _timer -= elapsedTime;
            }

            base.Update(gameTime);
        }

        public override void Overlapping(Actor actor)
        {
            if (this.IsActivated)
            {
                // _takeDamage is the value Update computed most recently, so damage lands only on
                // frames that Update flagged.
                if (actor.SimulatePhysics && _takeDamage)
                {
                    actor.TakeDamage(this.Damage, this);
                }
            }
        }

        /// <summary>
        ///     Parse a list of parameters for this zone.<br/>
        ///     The parameters are separated by semi-colon ';'
        ///     
        ///     Parameter1: Damage<br/>
        ///     Parameter2: Tick<br/>
        /// </summary>
        /// <param name="parameters"></param>
        public override void ParseParameters(string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                // For example, "10;500" gives Damage 10 and Tick 500, while "15" changes only
                // Damage and keeps the current Tick. A field that is not a number makes
                // float.Parse throw.
                var split = parameters.Split(';');
                this.Damage = float.Parse(split[0], CultureInfo.InvariantCulture);

                if (split.Length > 1)
                {
                    this.Tick = float.Parse(split[1], CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
