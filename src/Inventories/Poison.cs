/*
 * Damage-over-time effect kept in a mutanimal's inventory. While present it tints the owner green
 * and, every TakeDamageRate milliseconds, deals DamageAmount credited to Attacker. Once Duration
 * milliseconds have passed, it restores the owner's white color and removes itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Inventories
{
    public class Poison : Inventory
    {
        float _takeDamageTimer;

        public Mutanimal Attacker { get; set; }

        public Poison(MutanimalzGame game)
            : base(game)
        {

        }

        public float TakeDamageRate
        {
            get;
            set;
        }

        public float DamageAmount
        {
            get;
            set;
        }

        public float Duration
        {
            get;
            set;
        }

        public override void Update(GameTime gameTime)
        {
            // The tint is reapplied on every frame while the poison is held.
            Owner.Color = new Color(100, 255, 100);

            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Damage lands on the first frame after the timer reaches the rate; with a rate of
            // 1000 and 16 ms frames, the timer hits 1008 after 63 frames and damage is dealt on
            // the 64th.
            if (_takeDamageTimer < TakeDamageRate)
            {
                _takeDamageTimer += dt;
            }
            else
            {
                Owner.TakeDamage(DamageAmount, Attacker);
                _takeDamageTimer = 0;
            }

            if (Duration > 0)
            {
                Duration -= dt;
            }
            else
            {
                Owner.Color = Color.White;

                Owner.Inventory.Remove(this);
			}
        }

        public override void ResetOwner()
        {
            Owner.Color = Color.White;
        }
    }
}
