/*
 * A droppable power-up lasting 20000 ms that heals its owning mutanimal 5 health per second, up to
 * 200. It trails regeneration particles: large ones around the owner while held, small ones around
 * itself while lying unowned. LoadContent takes the particle effects from the BattleScene, so it
 * must run before Update. Clone copies those effects, so clones can skip it.
 */
using Microsoft.Xna.Framework;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Mutanimalz.GameObjects;
using Bismuth.Framework.Physics;
using Mutanimalz.GameRules;
using Mutanimalz.Scenes;
using Mutanimalz.Projectiles;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.Inventories.PowerUps
{
    public class HealingPowerUp : PowerUp
    {
        private IParticleEffect _large;
        private IParticleEffect _small;
        private float _healTimer;
        /// <summary>
        /// Milliseconds between heals.
        /// </summary>
        private float _healCooldown = 1000;

        public ParticleEmitter TraceEmitter { get; set; }

        public HealingPowerUp(MutanimalzGame game)
            : base( game )
        {
            CanDrop = true;
            Duration = 20000;

            TraceEmitter = new ParticleEmitter();
            TraceEmitter.IsActive = true;
            TraceEmitter.SpawnRate = 80;
        }

        public override void LoadContent()
        {
            Animation = Game.XmlContent.Load<Animation>("Animations/PowerUps", "Healing", true);
            _large = Game.BattleScene.ParticleEffects.RegenLargeParticleEffect;
            _small = Game.BattleScene.ParticleEffects.RegenSmallParticleEffect;
            base.LoadContent();
        }

        public override object Clone()
        {
            // The clone shares the particle effects and gets new animation instances; its heal
            // timer starts at 0.
            return new HealingPowerUp( Game )
            {
                 Animation = new Animation(Animation),
                 Shine = new Animation(Shine),
                 CanDrop = CanDrop,
                 Duration = Duration,
                 _large = _large,
                 _small = _small
            };
        }

        public override void Update(GameTime gameTime)
        {
            var elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // The emitter follows the owner 12 units above its position, or the power-up itself 6
            // units above when unowned.
            if (Owner != null)
            {
                TraceEmitter.ParticleEffect = _large;
                TraceEmitter.Owner = Owner;
                TraceEmitter.Position = Owner.Position - new Vector2( 0, 12 );
            }
            else
            {
                TraceEmitter.ParticleEffect = _small; 
                TraceEmitter.Owner = this;
                TraceEmitter.Position = Position - new Vector2( 0, 6 );
            }
            

            TraceEmitter.Update(gameTime);

            
            var actor = OwnerAsMutanimal;
            if (actor != null)
            {
                if (_healTimer > 0)
                {
                    _healTimer -= elapsedTime;
                }

                // The timer starts at 0, so healing begins on the first owned frame, then repeats
                // every 1000 ms; 198 health becomes 203 and is capped to 200.
                if (_healTimer <= 0)
                {
                    _healTimer = _healCooldown;
                    actor.HealthPoints += 5;
                    if( actor.HealthPoints > 200 )
                    {
                        actor.HealthPoints = 200;
                    }
                }
            }

            base.Update( gameTime );
        }

        public override void ResetOwner()
        {
            // Requires the owner to be a Mutanimal; restores its colour to white.
            OwnerAsMutanimal.Color = Color.White;
        }
    }
}
