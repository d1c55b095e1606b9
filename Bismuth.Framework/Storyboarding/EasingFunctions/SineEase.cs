/*
 * Eases in along a quarter cosine wave: 0 at time 0, 1 at time 1, starting slowly.
 */
using System;

namespace Bismuth.Framework.Storyboarding.EasingFunctions
{
    public class SineEase : EasingFunctionBase
    {
        protected override float EaseIn(float normalizedTime)
        {
            return 1 - (float)Math.Cos(normalizedTime * Math.PI / 2);
        }
    }
}
