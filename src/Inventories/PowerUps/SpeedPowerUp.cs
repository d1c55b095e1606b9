/*
 * Speed power-up. While held, each Update scales the holder's movement stats and shortens the
 * cooldowns of whichever Hawk, Spikey or Beast info the holder has. A faint particle trail follows
 * the holder, or the item itself while it lies on the ground. It lasts 20000 ms, can be dropped,
 * and undoes nothing in ResetOwner.
 */
using Microsoft.Xna.Framework;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Helpers;
using Bismuth.Framework.Particles;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Inventories.PowerUps
{
    public class SpeedPowerUp : PowerUp
    {
        public SpeedPowerUp(MutanimalzGame game)
			: base(game)
        {
			CanDrop = true;
			Duration = 20000;
			// Trail settings: spawn rate 15, emitter duration 200, white at a quarter opacity.
			TraceEmitter = new ParticleEmitter();
			TraceEmitter.IsActive = true;
			TraceEmitter.SpawnRate = 15;
			TraceEmitter.Duration = 200;
			TraceEmitter.Color = Color.White * 0.25f;
		}

        public ParticleEmitter TraceEmitter
        {
            get;
            set;
        }

        public override void LoadContent()
        {
            Animation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/PowerUps", "Speed", true);
            TraceEmitter.ParticleEffect = Game.BattleScene.ParticleEffects.TraceParticleEffect;

            base.LoadContent();
        }

        public override object Clone()
        {
            // The constructor already creates TraceEmitter, so the nested initializer without new
            // only sets ParticleEffect on that emitter. The animations are built from this
            // instance's own Animation and Shine.
            return new SpeedPowerUp(Game)
            {
                Animation = new Bismuth.Framework.Graphics.Animation(Animation),
                Shine = new Bismuth.Framework.Graphics.Animation(Shine),
                CanDrop = CanDrop,
                Duration = Duration,
                TraceEmitter =
                {
                    ParticleEffect = TraceEmitter.ParticleEffect
                }
            };
        }

        public override void Update(GameTime gameTime)
        {
            // The trail follows the holder when the item is owned and the item itself when it is
            // on the ground.
            TraceEmitter.Owner = Owner ?? this;
            TraceEmitter.Update(gameTime);

            Mutanimal mutanimal = OwnerAsMutanimal;
            if (mutanimal != null)
            {
                // The multipliers are applied on every Update while held, not once on pickup; a
                // MovementSpeed of 100 becomes 133.
                mutanimal.BaseInfo.MovementSpeed *= 1.33f;
                mutanimal.BaseInfo.JumpStrength *= 1.2f;
                mutanimal.BaseInfo.GroundControl *= 1.5f;
                mutanimal.BaseInfo.AirControl *= 1.5f;

                // Modify special abilities.
                HawkInfo hawkInfo = mutanimal.BaseInfo as HawkInfo;
                SpikeyInfo spikeyInfo = mutanimal.BaseInfo as SpikeyInfo;
                BeastInfo beastInfo = mutanimal.BaseInfo as BeastInfo;

                // Cooldowns and dig time are scaled by 0.75, so 1000 becomes 750; the Hawk's swoop
                // speed doubles.
                if (hawkInfo != null)
                {
                    hawkInfo.EggCooldown *= 0.75f;
                    hawkInfo.SwoopCooldown *= 0.75f;
                    hawkInfo.SwoopSpeed *= 2.00f;
                }

                if (spikeyInfo != null)
                {
                    spikeyInfo.DigTime *= 0.75f;
                    spikeyInfo.ShootCooldown *= 0.75f;
                }

                if (beastInfo != null)
                {
					beastInfo.PunchCooldown *= 0.75f;
					beastInfo.StompCooldown *= 0.75f;
				}
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Empty override, so PowerUp's expiry step calls ResetOwner without undoing any stat.
        /// </summary>
        public override void ResetOwner()
        {

        }
    }
}
