/*
 * Spawns projectiles periodically while the object is activated. LoadContent builds one template
 * of ProjectileType, which needs a constructor taking the game. Update adds up elapsed
 * milliseconds and, every Interval, clones the template. The clone is placed at a random point of
 * the trigger zone, offset by the factory position, and given a random initial velocity before it
 * is added to the world.
 */
using System;
using System.Linq;
using Bismuth.Framework.Helpers;
using Microsoft.Xna.Framework;
using Mutanimalz.Projectiles;
using Bismuth.Framework.Physics;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.GameObjects
{
    public class ProjectileFactory : ActiveObject
    {
        #region Properties
        public Type ProjectileType { get; set; }
        public float Interval { get; set; }

        public RandomVector2 InitialVelocity { get; set; }
        #endregion

        public ProjectileFactory(MutanimalzGame game) : base(game)
        {
            ProjectileType = typeof(Meteor);
            Interval = 3000;
            
            // By default each projectile gets a horizontal speed between -200 and 200 and a fixed
            // vertical speed of 300.
            InitialVelocity = new RandomVector2(
                new Vector2(-200f, 300f), new Vector2(200f, 300f));
        }

        #region LoadContent
        public override void LoadContent()
        {
            base.LoadContent();

            // Update spawns nothing until LoadContent has created the template.
            _template = Activator.CreateInstance(ProjectileType, Game) as Projectile;
            _template.LoadContent();

            // Meteor templates take this object's particle trail settings and bounding box, and
            // Meteor.Clone copies them to every spawned meteor.
            if (_template is Meteor)
            {
                var meteor = (Meteor)_template;
                meteor.Emitter.ParticleEffect = this.ParticleEmitter.ParticleEffect;
                meteor.Emitter.SpawnRate = this.ParticleEmitter.SpawnRate;
                meteor.Emitter.IsActive = true;
                meteor.Body.BoundingBox = this.Body.BoundingBox;
            }
        }
        #endregion

        #region Update
        public override void Update(GameTime gameTime)
        {
            if (IsActivated && _template != null)
            {
                float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                _timer += dt;

                if (_timer > Interval)
                {
                    // Subtracting instead of zeroing keeps the leftover time: 3100 ms elapsed with
                    // a 3000 interval starts the next wait at 100. At most one projectile spawns
                    // per frame.
                    _timer -= Interval;

                    Projectile projectile = _template.Clone() as Projectile;
                    RandomVector2 randomPosition = new RandomVector2(TriggerZone.Min, TriggerZone.Max);
                    projectile.Position = randomPosition.GetValue() + Position;
                    projectile.Body.Velocity = InitialVelocity.GetValue();

                    World.Add(projectile);
                }
            }
        }
        #endregion

        #region Fields
        private Projectile _template;
        private float _timer = 0;
        #endregion
    }
}
