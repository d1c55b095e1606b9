/*
 * A zone that lifts a croc out of its resting height to snap at a Mutanimal standing in it.
 * Overlapping picks a target only when none is held, the croc has fallen back to Y 420 or below,
 * and the target's player is alive; it then resets the croc. Update raises the croc toward the
 * target, kills it when close enough, and lets go once the player is dead or outside the zone.
 * After that the croc falls back under growing speed. Draw renders the croc on whole pixels.
 */
using System;
using System.Linq;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Bismuth.Framework.Graphics;

namespace Mutanimalz.ActiveObjects
{
    public class KrokZone : ActiveObject
    {
        Vector2 _krokPosition = new Vector2(0, 420f);
        Vector2 _krokPosition2 = new Vector2(0, 420f);
        Mutanimal _fodder = null;
        Animation _krokAnimation;
        float _krokVelocity = 0f;
        bool _krokFlip = false;

        public KrokZone(MutanimalzGame game)
            : base(game)
        {

        }

        public override void LoadContent()
        {
            _krokAnimation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/Krok", "Krok");
            base.LoadContent();
        }

        public override void Overlapping(Actor actor)
        {
            // The Y >= 420 test means a new overlap is ignored while the croc is still sinking; a
            // fall that goes past 420 still counts as ready.
            if (_fodder == null && _krokPosition.Y >= 420f)
            {
                Mutanimal mutanimal = actor as Mutanimal;
                if (mutanimal != null && !mutanimal.Player.IsKilled)
                {
                    _fodder = mutanimal;
                    _krokPosition.Y = 420;
                    _krokVelocity = 0f;
                    _krokPosition2.Y = 420;
                    _krokAnimation.FrameIndex = 0;
                    // A target moving right (positive X velocity) makes the croc draw flipped
                    // horizontally.
                    _krokFlip = mutanimal.Body.Velocity.X > 0;
                    Game.SoundManager.GetCue("KrokSnap").Play();
                }
            }
            base.Overlapping(actor);
        }

        public override void Update(GameTime gameTime)
        {
            float t = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            if (_fodder != null)
            {
                // X is snapped to the target, so the move below only changes Y. Each frame Y
                // closes 0.0108 × t of the remaining gap. At t = 16 ms that is 0.1728: from 420
                // toward a target at 300, the gap is -120 and Y becomes about 399.3.
                _krokPosition.X = _fodder.Position.X;
                _krokPosition += 0.0108f * t * (_fodder.Position - _krokPosition);

                // Within a pixel: closing a share of the gap each frame, the croc never quite
                // reaches the feet of a body at rest.
                if (_fodder.Body.Velocity.Y >= 0 && _fodder.Position.Y + 1f >= _krokPosition.Y)
                {
                    _fodder.Killed(this);
                }
                else if (_fodder.Body.Velocity.Y < 0 && _fodder.Position.Y + 50f >= _krokPosition.Y)
                {
                    _fodder.Killed(this);
                }

                // TriggerZone is offset by this object's Position to get the zone in world space.
                if (_fodder.Player.IsKilled || !(TriggerZone + Position).Contains(_fodder.Position))
                {
                    // Frame 1 is shown while the croc sinks; Overlapping sets it back to 0 for the
                    // next snap.
                    _krokAnimation.FrameIndex = 1;
                    _fodder = null;
                    Game.SoundManager.GetCue("KrokSnapKill").Play();
                }
            }
            else if (_krokPosition.Y < 420)
            {
                // _krokVelocity grows by 0.00036 per ms each frame and is kept between frames.
                // Only Overlapping sets it back to zero.
                _krokVelocity += 0.00036f * t;
                _krokPosition.Y += _krokVelocity * t;
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            Vector2 krokPosition = position + _krokPosition;
            // The position is truncated to whole pixels before drawing.
            krokPosition.X = (int)krokPosition.X;
            krokPosition.Y = (int)krokPosition.Y;
            _krokAnimation.Draw(gameTime, Game.SpriteBatch, krokPosition, _krokFlip ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);

            base.Draw(gameTime, position);
        }
    }
}
