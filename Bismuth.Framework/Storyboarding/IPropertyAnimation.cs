using Bismuth.Framework.Storyboarding.EasingFunctions;

namespace Bismuth.Framework.Storyboarding
{
    /// <summary>
    /// Changes a property of the visual named TargetName over storyboard frame time.
    /// </summary>
    public interface IPropertyAnimation
    {
        string TargetName { get; }
        EasingFunctionBase EasingFunction { get; set; }

        /// <summary>
        /// The visual found by TargetName, bound by Storyboard.Initialize.
        /// </summary>
        object Target { get; set; }

        /// <summary>
        /// The frame time at which the animation has reached its end value.
        /// </summary>
        float EndTime { get; }

        /// <summary>
        /// Sets the target's property to its value at the storyboard's frame time; does nothing
        /// before the animation begins.
        /// </summary>
        void Update(float frameTime);
    }
}
