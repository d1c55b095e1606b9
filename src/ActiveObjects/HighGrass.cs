/*
 * Keeps the grass activated for 500 ms after an actor moves into it: Overlapping restarts the
 * countdown, and Update runs it down by elapsed milliseconds and derives IsActivated from it.
 */
using Bismuth.Framework.Physics;
using Bismuth.Framework.Mathematics;

using Microsoft.Xna.Framework;

using Mutanimalz.GameObjects;
using Mutanimalz.Collision;

namespace Mutanimalz.ActiveObjects
{
    public class HighGrass : ActiveObject
    {
        #region fields
        private float _timer;
        #endregion

        #region ctor
        public HighGrass(MutanimalzGame game)
            : base(game)
        {
        }
        #endregion

        #region methods
        public override void Overlapping(Actor actor)
        {
            // Restarts only if the actor's box at its previous position missed the grass, so it
            // fires on entry; an actor resting inside lets the timer run out.
            if (!(actor.Body.BoundingBox + actor.Body.PreviousPosition).Intersects(Position + Body.BoundingBox))
            {
                _timer = 500;
            }
        }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (_timer > 0)
            {
                _timer -= dt;
            }

            IsActivated = _timer > 0;

            base.Update(gameTime);
        }
        #endregion
    }
}
