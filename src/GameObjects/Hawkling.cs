/*
 * A small flyer owned by a Hawk. Each Update it either chases the nearest visible enemy of its
 * owner within range or circles a random point near the owner, steering by force with a per-axis
 * speed cap. When it cannot see where it is going, it drops under gravity and idles. A hit deals
 * damage and stun in the owner's name, knocks the target back and starts a 2-second attack
 * cooldown. It keeps its own health and emits the owner's feather particles when hurt and when
 * killed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Physics;
using Bismuth.Framework;
using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Particles;

namespace Mutanimalz.GameObjects
{
    public class Hawkling : Actor
    {
        /// <summary>
        /// Offset from Mom on a circle of radius _targetRadius, replaced every 400 ms.
        /// </summary>
        private Vector2 _target;

        private float _speed = 150;
        private float _acceleration = 0.5f;
        /// <summary>
        /// The three cooldowns count down in milliseconds and are ready at zero or below.
        /// </summary>
        private float _targetCooldown;
        private float _flyingCooldown;
        private float _attackCooldown;
        private Actor _attackTarget;

        private float _targetRadius = 16;
        private float _attackRadius = 80;
        /// <summary>
        /// Targets are only sought while within this distance of Mom.
        /// </summary>
        private float _momRadius = 200;

        public Animation FlyAnimation { get; set; }
        public Animation IdleAnimation { get; set; }

        /// <summary>
        /// Stored as Owner; reads as null when Owner is not a Hawk, and most methods here
        /// dereference Mom.
        /// </summary>
        public Hawk Mom { get { return Owner as Hawk; } set { Owner = value; } }

        public float HealthPoints { get; set; }

        public ParticleEmitter DamageParticleEmitter { get; set; }

        public Hawkling( MutanimalzGame game )
            : base( game )
        {
            Body.BoundingBox = new BoundingBox2D( -4, -8, 4, 0);

            DamageParticleEmitter = new ParticleEmitter();

            CanTakeDamage = true;
            HealthPoints = 50;
        }

        public Hawkling Clone()
        {
            // The clone gets fresh animation instances and the same Mom; health, cooldowns and
            // body state come from the constructor.
            return new Hawkling(Game)
            {
                FlyAnimation = new Animation( FlyAnimation ),
                IdleAnimation = new Animation( IdleAnimation ),
                Mom = Mom
            };
        }

        public override void TakeDamage(float amount, Actor other)
        {
            base.TakeDamage(amount, other);

            DamageParticleEmitter.Position = Position + new Vector2(0, -4);

            // Feather colour follows Mom's colour index.
            DamageParticleEmitter.ParticleEffect = Mom.Scene.ParticleEffects.Hawk_FeatherParticleEffect[Mom._colorIndex];
            for( int i = 0; i < 3; i ++ )
            {
                DamageParticleEmitter.Emit();
            }

            HealthPoints -= amount;

            if( HealthPoints <= 0 )
            {
                Killed(other);
            }
            
        }

        public override void Killed(Actor other)
        {
            base.Killed(other);

            // Removed from the world first, then particles are emitted at its last position.
            World.Remove(this);

            DamageParticleEmitter.Position = Position + new Vector2(0, -4);

            DamageParticleEmitter.ParticleEffect = Mom.Scene.ParticleEffects.Disappear;
            for (int i = 0; i < 3; i++)
            {
                DamageParticleEmitter.Emit();
            }

            DamageParticleEmitter.ParticleEffect = Mom.Scene.ParticleEffects.Hawk_FeatherParticleEffect[Mom._colorIndex];
            for (int i = 0; i < 3; i++)
            {
                DamageParticleEmitter.Emit();
            }
        }

        public override void Update(GameTime gameTime)
        {
            var et = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            
            if( _flyingCooldown > 0 )
            {
                _flyingCooldown -= et;
            }

            if (_targetCooldown > 0)
            {
                _targetCooldown -= et;
            }

            if( _attackCooldown > 0 )
            {
                _attackCooldown -= et;
            }

            var flyTarget = Vector2.Zero;
            
            // Flying without gravity is the default each frame; the blocked-sight branch below
            // overrides it.
            Body.IgnoreGravity = true;

            ChangeAnimation( FlyAnimation );

            var momDist = (Mom.Position - Position).LengthSquared();

            // The search reruns each frame while the attack is ready and Mom is near; otherwise
            // the target is dropped, so a hawkling farther than 200 units from Mom goes back to
            // circling her.
            if( _attackCooldown <= 0 && momDist < _momRadius*_momRadius )
            {
                FindAttackTarget();
            }
            else
            {
                _attackTarget = null;
            }

            if (_attackTarget != null)
            {
                // Aims 8 units above the target's body position.
                flyTarget = _attackTarget.Body.Position - new Vector2(0, 8);
                CheckAttack();
            }
            else
            {
                // Generate new random target near the mom
                if (_targetCooldown <= 0)
                {
                    var angle = Randomizer.GetFloat(0, MathHelper.TwoPi);
                    _target.X = (float)Math.Cos(angle) * _targetRadius;
                    _target.Y = (float)Math.Sin(angle) * _targetRadius;

                    _targetCooldown = 400;
                }

                flyTarget = _target + Mom.Position - new Vector2(0, 8);
            }

            // Sight is checked from 4 units above its body. When blocked, it falls under gravity
            // with horizontal velocity zeroed.
            if (World.IsLineOfSight(Body.Position - new Vector2(0, 4), flyTarget))
            {
                FlyTowardTarget(flyTarget);
            }
            else
            {
                Body.IgnoreGravity = false;
                Body.Velocity.X = 0f;

                ChangeAnimation(IdleAnimation);
            }
            
            base.Update(gameTime);
        }

        private void FlyTowardTarget(Vector2 target)
        {
            // Equal X counts as facing right.
            Direction = Position.X > target.X ? Direction.Left : Direction.Right;

            if (Position.X > target.X)
            {
                Body.Force.X = -_acceleration;
            }
            else
            if (Position.X < target.X)
            {
                Body.Force.X = _acceleration;
            }

            // Each axis is capped at ±150 separately, so diagonal speed can reach about 212.
            if (Body.Velocity.X > _speed)
            {
                Body.Velocity.X = _speed;
            }
            else
            if (Body.Velocity.X < -_speed)
            {
                Body.Velocity.X = -_speed;
            }

            if (Position.Y > target.Y)
            {
                Body.Force.Y = -_acceleration;
            }
            else
            if (Position.Y < target.Y)
            {
                Body.Force.Y = _acceleration;
            }

            if (Body.Velocity.Y > _speed)
            {
                Body.Velocity.Y = _speed;
            }
            else
            if (Body.Velocity.Y < -_speed)
            {
                Body.Velocity.Y = -_speed;
            }
        }

        /// <summary>
        /// Picks the enemy of Mom with the smallest squared distance under 80² = 6400 that is in
        /// line of sight, or null if there is none.
        /// </summary>
        private void FindAttackTarget()
        {
            _attackTarget = null;

            float minDist = float.MaxValue;
            float dist;

            foreach (var actor in World.Actors)
            {
                if (Mom.IsEnemy(actor))
                {
                    dist = (actor.Position - Position).LengthSquared();

                    if (dist < minDist && dist < _attackRadius * _attackRadius
                        && World.IsLineOfSight(Body.Position - new Vector2(0, 4), actor.Body.Position - new Vector2(0, 8)))
                    {
                        _attackTarget = actor;

                        minDist = dist;
                    }
                }
            }
        }

        private void CheckAttack()
        {
            // Local bounding boxes are offset by body position into world space.
            var boundingBox = Body.BoundingBox + Body.Position;
            var targetBoundingBox = _attackTarget.Body.BoundingBox + _attackTarget.Body.Position;

            if (boundingBox.Intersects(targetBoundingBox))
            {
                // Damage is credited to Mom, not to the hawkling.
                _attackTarget.TakeDamage(Damage.Hawk_HawklingAttack, Mom);

                if (_attackTarget is Mutanimal)
                {
                    ((Mutanimal)_attackTarget).Stun(Damage.Hawk_HawklingAttackStun);
                }

                // The target inherits the hawkling's horizontal velocity as knockback, and the
                // hawkling rebounds at half speed in the opposite direction.
                _attackTarget.Body.Velocity.X += Body.Velocity.X;

                _attackTarget = null;
                _attackCooldown = 2000;
                Body.Velocity.X = -Body.Velocity.X * 0.5f;
            }
        }
    }
}
