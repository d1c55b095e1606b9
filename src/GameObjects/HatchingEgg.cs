/*
 * An egg actor that counts HatchTimer down every frame and, when it runs out, removes itself and
 * places a hawkling made by its Hawk owner at its own position. If damage drains HealthPoints
 * first, Killed removes it instead and plays a hit sound. Both endings scatter eight shell pieces
 * from a template loaded in LoadContent and emit three particles from the egg's emitter. Clone
 * reuses the loaded templates, so new eggs need no content loading of their own.
 */
using System.Collections.Generic;

using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Physics;

using Microsoft.Xna.Framework;
using Mutanimalz.Projectiles;

namespace Mutanimalz.GameObjects
{
    public class HatchingEgg : Actor
    {
        #region fields
        private EggShell _eggShellTemplate;
        private ParticleEmitter _emitter = new ParticleEmitter();
        #endregion

        #region properties
        public Animation GrowAnimation
        {
            get;
            set;
        }

        public Animation HatchAnimation
        {
            get;
            set;
        }

        public Hawk Mom 
        {
            get { return Owner as Hawk; }
            set { Owner = value; }
        }

        public float HealthPoints
        {
            get;
            set;
        }

        public float HatchTimer
        {
            get; 
            set;
        }
        #endregion

        #region ctor
        public HatchingEgg(MutanimalzGame game)
            : base(game)
        {
            // Box spans x -4..4 and y -12..0, so Position is the egg's bottom centre.
            Body.BoundingBox = new BoundingBox2D(-4, -12, 4, 0);

            CanTakeDamage = true;
            HealthPoints = 30;
        }
        #endregion

        #region methods
        /// <summary>
        /// Shares the shell template, copies both animations and gives the clone its own emitter
        /// with the same effect; HatchTimer is not copied, so a clone hatches on its first Update
        /// unless the caller sets it, and HealthPoints restarts at 30.
        /// </summary>
        public HatchingEgg Clone()
        {
            return new HatchingEgg(Game)
            {
                _eggShellTemplate = this._eggShellTemplate,
                GrowAnimation = new Animation(GrowAnimation),
                HatchAnimation = new Animation(HatchAnimation),
                Mom = this.Mom,
                _emitter = new ParticleEmitter()
                {
                    ParticleEffect = _emitter.ParticleEffect
                }
            };
        }

        public override void LoadContent()
        {
            GrowAnimation = Game.XmlContent.Load<Animation>("Animations/Hawk", "EggGrow", true);
            HatchAnimation = Game.XmlContent.Load<Animation>("Animations/Hawk", "EggHatch", true);

            _eggShellTemplate = new EggShell(Game);
            _eggShellTemplate.LoadContent();

            _emitter.ParticleEffect = Game.BattleScene.ParticleEffects.Disappear;

            base.LoadContent();
        }

        public override void TakeDamage(float amount, Actor other)
        {
            base.TakeDamage(amount, other);

            // Health reaching exactly zero also kills: a 30 damage hit on a fresh egg with 30
            // health leads to Killed.
            HealthPoints -= amount;

            if (HealthPoints <= 0)
                Killed(other);
        }

        public override void Killed(Actor other)
        {
            base.Killed(other);

            World.Remove(this);

            Game.SoundManager.GetCue("Hawk_Egg_Hits").Play();

            for (int i = 0; i < 8; i++)
                _eggShellTemplate.Spawn(World, this, new Vector2(0, -4));
            Emit();
        }

        public override void Update(GameTime gameTime)
        {
            Body.Drag.X = 0.995f;

            ChangeAnimation(GrowAnimation);

            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            HatchTimer -= dt;

            base.Update(gameTime);

            if (HatchTimer <= 0)
            {
                World.Remove(this);

                // Mom is dereferenced here, so Owner must be a Hawk by the time the timer runs
                // out.
                Hawkling child = Mom.CreateHawkling();
                child.Mom = Mom;
                child.Position = Position;
                World.Add(child);

                for (int i = 0; i < 8; i++)
                    _eggShellTemplate.Spawn(World, this, new Vector2(0, -4));
                Emit();
            }
        }

        private void Emit()
        {
            // Five units above Position, about mid-height of the 12-unit-tall box.
            _emitter.Position = Position + new Vector2(0, -5);
            for (int i = 0; i < 3; i++)
                _emitter.Emit();
        }
        #endregion
    }
}
