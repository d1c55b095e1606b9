/*
 * A timed inventory effect that, on each update, multiplies its Mutanimal owner's movement speed
 * by SpeedBoost and pulses the owner's glow. It removes itself once Duration milliseconds have run
 * out.
 */
using System;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;

namespace Mutanimalz.Inventories
{
    public class FireCharged : Inventory
    {
        public float Duration { get; set; }
        public float SpeedBoost { get; set; }

        public FireCharged(MutanimalzGame game)
            : base(game)
        { }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            var mutanimal = Owner as GameObjects.Mutanimal;

            if (mutanimal != null)
            {
                mutanimal.BaseInfo.MovementSpeed *= SpeedBoost;
            }

            // The glow follows 1 minus |sin(Duration/120)|, so it pulses once per about 377 ms of
            // remaining time and is fully lit when Duration reaches 0.
            float interpolation = Math.Abs((float)Math.Sin(Duration / 120));

            Owner.Glow = 1f - interpolation;

            if (Duration > 0)
            {
                Duration -= dt;
            }
            else
            {
                Owner.Glow = 0;
                Owner.Inventory.Remove(this);
            }
        }

        public override void ResetOwner()
        {
            // Clears the glow before the owner is detached.
            Owner.Glow = 0;
            base.ResetOwner();
        }
    }
}
