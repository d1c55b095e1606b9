/*
 * Kills any physics-simulated actor that overlaps the zone while it is activated, passing the zone
 * itself as the killer.
 */
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;

namespace Mutanimalz.ActiveObjects
{
    public class KillZone : ActiveObject
    {
        public KillZone(MutanimalzGame game) : base(game)
        {

        }

        public override void Overlapping(Actor actor)
        {
            if (IsActivated && actor.SimulatePhysics)
            {
                actor.Killed(this);
            }
        }
    }
}
