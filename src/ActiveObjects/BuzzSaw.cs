/*
 * A moving-platform hazard that kills certain actors it touches while it is activated and not
 * paused. On routes of four or more key points it picks each next key point with a random
 * turn-around and mirrors its sprite by travel direction. GetNextKeyPointIndex sets the pause flag
 * whenever it chooses a key point, and Overlapping reads that flag, so a saw resting at a stop
 * point does no harm.
 */
using Mutanimalz.GameObjects;

namespace Mutanimalz.ActiveObjects
{
    public class BuzzSaw : MovingPlatform
    {
        /// <summary>
        /// True while the saw rests at the chosen key point; only GetNextKeyPointIndex changes it,
        /// and only on routes of four or more points.
        /// </summary>
        private bool _isAnimationStopped;

        public BuzzSaw( MutanimalzGame game )
            : base(game)
        {
            
        }

        public override void Overlapping(Actor actor)
        {
            if (IsActivated && !_isAnimationStopped)
            {
                var mutanimal = actor as Mutanimal;

                // Hawklings and Plant projectiles are killed outright, a Mutanimal only when its
                // player is not morphing; other actors pass untouched.
                if (actor is Hawkling || actor is Projectiles.Plant || (mutanimal != null && !mutanimal.Player.IsMorphing))
                {
                    Game.SoundManager.GetCue( "Buzz" ).Play();
                    actor.Killed(this);
                }
            }
        }

        protected override int GetNextKeyPointIndex(int keyPointIndex)
        {
            // Short routes use the base choice and leave the pause flag as it was.
            if (KeyPoints.Length < 4)
            {
                return base.GetNextKeyPointIndex(keyPointIndex);
            }

            // Between points 1 and 2 the saw keeps its direction, so it never turns around
            // mid-route.
            if (!_isReturning && keyPointIndex == 1)
            {
                keyPointIndex++;
            }
            else if (_isReturning && keyPointIndex == 2)
            {
                keyPointIndex--;
            }
            else
            {
                // Elsewhere a random pick decides the direction: r of 0 heads back. From index 3
                // going forward gives 4, which wraps to 0; from 0 going back gives -1, which wraps
                // to the last index.
                var r = Randomizer.GetInt(0, 2);

                _isReturning = r == 0;

                if (_isReturning)
                {
                    keyPointIndex--;
                }
                else
                {
                    keyPointIndex++;
                }

                if (keyPointIndex > KeyPoints.Length - 1)
                {
                    keyPointIndex = 0;
                }
                else if (keyPointIndex < 0)
                {
                    keyPointIndex = KeyPoints.Length - 1;
                }
                
            }



            // With four points, a saw heading back pauses at 0 and 2, and one heading forward
            // pauses at 1 and 3.
            if (_isReturning)
            {
                _isAnimationStopped = keyPointIndex == 0 || keyPointIndex == 2;

                if (keyPointIndex == 1 || keyPointIndex == 2)
                {
                    Visuals[0].SpriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects.None;
                }
            }
            else
            {
                _isAnimationStopped = keyPointIndex == 1 || keyPointIndex == 3;

                if (keyPointIndex == 1 || keyPointIndex == 2)
                {
                    Visuals[0].SpriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
                }
            }

            return keyPointIndex;
        }

        public override bool IsAnimationStopped()
        {
            return _isAnimationStopped;
        }
    }
}
