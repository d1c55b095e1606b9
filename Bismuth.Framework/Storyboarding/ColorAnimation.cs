using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Storyboarding
{
    /// <summary>
    /// Blends the target's Color, e.g. from transparent (0,0,0,0) to white to fade it in.
    /// </summary>
    public class ColorAnimation : PropertyAnimationBase
    {
        public Color From { get; set; }
        public Color To { get; set; }

        protected override void UpdateOverride(float elapsedTime)
        {
            ((GameVisual)Target).Color = Color.Lerp(From, To, GetProgress(elapsedTime));
        }
    }
}
