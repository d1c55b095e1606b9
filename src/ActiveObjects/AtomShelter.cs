/*
 * When activated, kills every damageable actor whose position lies outside the shelter's
 * world-space bounding box, then deactivates itself so the sweep runs on a single update.
 */
using System;
using System.Linq;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;

namespace Mutanimalz.ActiveObjects
{
    public class AtomShelter : ActiveObject
    {
        public AtomShelter(MutanimalzGame game) : base(game)
        {

        }

        public override void Update(GameTime gameTime)
        {
            if (IsActivated)
            {
                foreach (Actor actor in World.Actors)
                {
                    // Only the actor's position point is tested, not its whole box, so an actor
                    // half inside still counts as inside.
                    if (actor.CanTakeDamage && 
                        !(Body.Position + Body.BoundingBox).Contains(actor.Body.Position))
                    {
                        actor.Killed(null);
                    }
                }

                //Only active for one update
                Deactivate(null);
            }

            base.Update(gameTime);
        }
    }
}
