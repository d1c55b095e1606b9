/*
 * Moves the target visual's Position in a straight line from From to To by eased progress, holding
 * To after Duration.
 */
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Storyboarding
{
    public class PositionAnimation : PropertyAnimationBase
    {
        public Vector2 From { get; set; }
        public Vector2 To { get; set; }

        /// <summary>
        /// Target must be bound to a GameVisual.
        /// </summary>
        protected override void UpdateOverride(float elapsedTime)
        {
            ((GameVisual)Target).Position = Vector2.Lerp(From, To, GetProgress(elapsedTime));
        }
    }
}
