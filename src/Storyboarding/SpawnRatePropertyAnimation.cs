using Bismuth.Framework.Storyboarding;

namespace Mutanimalz.Storyboarding
{
    /// <summary>
    /// Animates the target's SpawnRate. Target must be an EmitterGameVisual, or the cast throws.
    /// </summary>
    public class SpawnRatePropertyAnimation : PropertyAnimationBase
    {
        /// <summary>
        /// Gets or sets the start value of the animation.
        /// </summary>
        public float From { get; set; }
        /// <summary>
        /// Gets or sets the end value of the animation.
        /// </summary>
        public float To { get; set; }

        protected override void UpdateOverride(float elapsedTime)
        {
            EmitterGameVisual visual = (EmitterGameVisual)base.Target;
            // The value eases until Duration, then snaps exactly to To, so the final value never
            // depends on the easing.
            if (elapsedTime < base.Duration)
            {
                visual.SpawnRate = base.EasingFunction.Ease(elapsedTime, From, To - From, (float)base.Duration);
                return;
            }
            visual.SpawnRate = To;
        }
    }
}
