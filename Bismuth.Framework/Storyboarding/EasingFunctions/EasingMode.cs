namespace Bismuth.Framework.Storyboarding.EasingFunctions
{
    /// <summary>
    /// How an easing function's EaseIn curve is applied: as is, mirrored (EaseOut) or as the first
    /// half of the way with the mirrored curve for the second half (EaseInOut).
    /// </summary>
    public enum EasingMode
    {
        EaseIn,
        EaseOut,
        EaseInOut
    }
}
