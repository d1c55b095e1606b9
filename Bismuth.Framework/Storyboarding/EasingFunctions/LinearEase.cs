/*
 * The identity easing curve, so values change at constant speed.
 */
namespace Bismuth.Framework.Storyboarding.EasingFunctions
{
    public class LinearEase : EasingFunctionBase
    {
        protected override float EaseIn(float normalizedTime)
        {
            return normalizedTime;
        }
    }
}
