/*
 * Launches each non-fixed physics actor that overlaps an activated pad and plays a sound cue.
 */
using Bismuth.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.GameObjects
{
    public class JumpPad : ActiveObject
    {
        public JumpPad(MutanimalzGame game)
            : base(game)
        {
        }

        public override void Overlapping(Actor actor)
        {
            
            if (IsActivated == true && actor.SimulatePhysics == true && actor.IsFixed == false)
            {
                // Horizontal speed is raised to at least 15 in the current direction, and an actor
                // at rest counts as moving right. Faster actors keep their speed.
                if (actor.Body.Velocity.X < 15.0f && actor.Body.Velocity.X >= 0.0f)
                {
                    actor.Body.Velocity.X = 15.0f;
                }
                else if (actor.Body.Velocity.X > -15.0f && actor.Body.Velocity.X < 0.0f)
                {
                    actor.Body.Velocity.X = -15.0f;
                }
                // Replaces vertical velocity outright, so the launch does not depend on how the
                // actor arrived.
                actor.Body.Velocity.Y = -550.0f;

                Game.SoundManager.GetCue("Menu_Back").Play();

            }
        }

    }
}
