/*
 * Makes the owning actor blink for about two seconds: each update copies a flag into
 * Owner.IsVisible, flips that flag every 100 ms, and when the countdown runs out it shows the
 * owner again and removes itself from the owner's inventory.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Mutanimalz.ParticleEffects;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.Inventories
{
    public class NoBattelBall : Inventory
    {
        public NoBattelBall(MutanimalzGame game):base(game)
        {
            
        }
        float _ticks = 0;
        bool _isVisible = false;
        float _duration = 2000;
        public override void Update(GameTime gameTime)
        {
            Owner.IsVisible = _isVisible;
            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            _ticks += elapsed;
            if (_ticks > 100)
            {
                // Subtracting keeps the leftover time, so 130 ms of ticks flips once and carries
                // 30 ms.
                _ticks -= 100;
                _isVisible = !_isVisible;
            }
            if (_duration > 0)
            {
                _duration -= elapsed;
            }
            else
            {
                Owner.IsVisible = true;
                Owner.Inventory.Remove(this);
            }
        }

        public override void ResetOwner()
        {
            Owner.IsVisible = true;
        }
    }
}
