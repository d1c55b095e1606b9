/*
 * A fixed mine that a mutanimal plants. It grows through an animation; once grown, it checks each
 * frame for enemies of its owner within 24 units and in line of sight. An enemy in range triggers
 * an explode animation, and when that completes the plant damages and knocks back enemies within
 * 32 units, fires four spikes and removes itself. Destroyed before it is fully grown, it only
 * bursts into disappear particles and vanishes. It has its own 50 health points, and being killed
 * also destroys it. Clone copies the animations but shares the spike template and particle effect.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Mutanimalz.GameObjects;
using Mutanimalz.Inventories;
using Mutanimalz.Scenes;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Physics;

namespace Mutanimalz.Projectiles
{
    public class Plant : Projectile
    {
        public Animation GrowAnimation { get; set; }
        public Animation ExplodeAnimation { get; set; }

        /// <summary>
        /// _isDestroyed makes Destroy act once; _isExploded makes Explode run once even though the
        /// explode animation stays completed.
        /// </summary>
        private bool _isDestroyed;
        private bool _isExploded;

        /// <summary>
        /// Both radii are compared as squares: 24 squared is 576 and 32 squared is 1024, so the
        /// blast reaches further than the trigger.
        /// </summary>
        private float _explodeRadius = 24f;
        private float _damageRadius = 32f;
        private ParticleEmitter _emitter = new ParticleEmitter();
        private float _healthPoints = 50f;

        public float Damage { get; set; }

        private Spike _spikeTemplate;

        #region Properties

        public bool IsReady
        {
            get { return GrowAnimation.State == AnimationState.Completed; }
        }

        #endregion

        public Plant(MutanimalzGame game) : base(game)
        {
            // A box 12 units wide and 18 tall, standing on the plant's position.
            this.Body.BoundingBox = new BoundingBox2D(-6f, -18f, 6f, 0f);
            this.CanTakeDamage = true;
            this.Damage = 20f;
            this.IsFixed = true;
        }

        public override void TakeDamage(float amount, Actor other)
        {
            // This is the plant's own health pool, separate from anything the base class tracks;
            // damage of 50 or more destroys the plant.
            _healthPoints -= amount;
            if (_healthPoints <= 0f)
            {
                Destroy();
            }

            base.TakeDamage(amount, other);
        }

        public override void LoadContent()
        {
            this.GrowAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "PlantGrow", true);
            this.ExplodeAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "PlantExplode", true);
            this.ChangeAnimation(this.GrowAnimation);

            _spikeTemplate = new Spike(Game);
            _spikeTemplate.LoadContent();

            _emitter.ParticleEffect = Game.BattleScene.ParticleEffects.Disappear;

            base.LoadContent();
        }
        public override object Clone()
        {
            var plant = new Plant(Game);
            // Copying the animations gives each clone its own playback state; the spike template
            // and particle effect are shared by reference.
            plant.GrowAnimation = new Animation(this.GrowAnimation);
            plant.ExplodeAnimation = new Animation(this.ExplodeAnimation);
            plant.ChangeAnimation(plant.GrowAnimation);
            plant._spikeTemplate = _spikeTemplate;
            plant._emitter.ParticleEffect = _emitter.ParticleEffect;
            return plant;
        }

        public override void Update(GameTime gameTime)
        {
            if (!_isDestroyed)
            {
                if (GrowAnimation.State == AnimationState.Completed)
                {
                    CheckTrigger();
                }
            }

            // The explosion waits until the explode animation finishes, so the blast lines up with
            // its last frame.
            if (!_isExploded)
            {
                if (CurrentAnimation == ExplodeAnimation)
                {
                    if (ExplodeAnimation.State == AnimationState.Completed)
                    {
                        Explode();
                    }
                }
            }

            base.Update(gameTime);
            // Applied after the physics step: horizontal motion and any upward velocity or force
            // are cleared, so the plant can only stay put or fall.
            this.Body.Velocity.X = 0f;
            this.Body.Force.X = 0f;

            if (this.Body.Velocity.Y < 0f)
            {
                this.Body.Velocity.Y = 0f;
            }

            if (this.Body.Force.Y < 0f)
            {
                this.Body.Force.Y = 0f;
            }
        }

        public void CheckTrigger()
        {
            float distanceSquared;
            Vector2 origin;
            foreach (var target in this.World.Actors)
            {
                if (this.OwnerAsMutanimal.IsEnemy(target))
                {
                    distanceSquared = (target.Position - this.Position).LengthSquared();
                    // Line of sight is tested between points 4 units above both the plant and the
                    // target.
                    origin = this.Position + new Vector2(0f, -4f);
                    if (distanceSquared < _explodeRadius * _explodeRadius &&
                        this.World.IsLineOfSight(origin, target.Position + new Vector2(0f, -4f)))
                    {
                        Game.SoundManager.GetCue("Plant_Trigger").Play();
                        // Several enemies in range may call Destroy in one pass, but its guard
                        // means only the first call does anything.
                        Destroy();
                    }
                }
            }
        }

        public void Destroy()
        {
            if (!_isDestroyed)
            {
                _isDestroyed = true;
                // A fully grown plant explodes through its animation; an unfinished one just
                // disappears, without damage or spikes.
                if (IsReady)
                {
                    this.ChangeAnimation(this.ExplodeAnimation);
                }
                else
                {
                    DieOut();
                }
            }
        }

        private void Emit()
        {
            _emitter.Position = this.Position + new Vector2(0f, -10f);
            // Three bursts of the effect at a point 10 units above the plant.
            for (int i = 0; i < 3; i++)
            {
                _emitter.Emit();
            }
        }

        private void Explode()
        {
            Emit();
            _isExploded = true;

            Game.SoundManager.GetCue("Blast").Play();
            Vector2 direction;
            foreach (var target in this.World.Actors)
            {
                if (this.OwnerAsMutanimal.IsEnemy(target))
                {
                    direction = target.Position - this.Position;
                    var isLineOfSight = this.World.IsLineOfSight(this.Position + new Vector2(0f, -4f), target.Position + new Vector2(0f, -4f));
                    if (direction.LengthSquared() < _damageRadius * _damageRadius && isLineOfSight)
                    {
                        target.TakeDamage(this.Damage, this.Owner);
                        // Normalizing a zero vector gives NaN, so a target standing exactly on the
                        // plant is thrown straight up instead.
                        if (direction == Vector2.Zero)
                        {
                            direction = new Vector2(0f, -1f);
                        }
                        // The knockback replaces the target's velocity with 400 units along the
                        // direction away from the plant.
                        target.Body.Velocity = Vector2.Normalize(direction) * 400f;
                    }
                }
            }
            ShootSpikes();
            World.Remove(this);
        }

        private void DieOut()
        {
            Emit();
            World.Remove(this);
        }

        public void ShootSpikes()
        {
            int spikeCount = 4;
            float angleStart = 1f;
            float angleEnd = MathHelper.Pi - 1f;
            for (int i = 0; i < spikeCount; i++)
            {
                // Four angles spread evenly from 1 to pi-1 radians: about 1.00, 1.38, 1.76 and
                // 2.14. That is a fan around straight up (pi/2, about 1.57).
                var angle = angleStart + i * (angleEnd - angleStart) / (spikeCount - 1);
                Vector2 direction;
                direction.X = (float)Math.Cos(angle);
                // Y is negated so the fan points up on screen, where Y grows downward.
                direction.Y = -(float)Math.Sin(angle);
                var spike = (Spike)_spikeTemplate.Clone();
                // Each spike starts 8 units out along its direction from a point 8 units above the
                // plant and flies at 500 units.
                spike.Position = direction * 8f + new Vector2(this.Position.X, this.Position.Y - 8f);
                spike.Body.Velocity = direction * 500f;
                spike.Owner = this.Owner;
                this.World.Add(spike);
            }
        }

        /// <summary>
        /// Killing a grown plant makes it explode; killing an unfinished one makes it disappear.
        /// </summary>
        public override void Killed(Actor other)
        {
            base.Killed(other);
            Destroy();
        }
    }
}
