/*
 * While activated, replaces the physics simulator's gravity with the fixed vector (0, 0.3) and
 * restores the earlier value once deactivated.
 */
using Microsoft.Xna.Framework;

namespace Mutanimalz.GameObjects
{
    public class GravityGenerator : ActiveObject
    {
        private Vector2 _defaultGravity;
        private bool _isInitialized;

        public GravityGenerator(MutanimalzGame game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            // The gravity present at the first Update is cached and used for every later restore.
            if (_isInitialized == false)
            {
                _defaultGravity = World.PhysicsSimulator.Gravity;
                _isInitialized = true;
            }

            if (IsActivated == true)
            {
                World.PhysicsSimulator.Gravity = new Vector2(0.0f, 0.3f);
            }
            else
            {
                World.PhysicsSimulator.Gravity = _defaultGravity;
            }

            base.Update(gameTime);
        }
    }
}
