using System.Xml.Serialization;
using Bismuth.Framework.Storyboarding.EasingFunctions;

namespace Bismuth.Framework.Storyboarding
{
    /// <summary>
    /// A property animation running from BeginTime for Duration frames, linear unless another
    /// EasingFunction is given.
    /// </summary>
    public abstract class PropertyAnimationBase : IPropertyAnimation
    {
        [XmlAttribute]
        public string TargetName { get; set; }

        [XmlAttribute]
        public int BeginTime { get; set; }

        [XmlAttribute]
        public int Duration { get; set; }

        public EasingFunctionBase EasingFunction { get; set; }

        [XmlIgnore]
        public object Target { get; set; }

        public float EndTime
        {
            get { return BeginTime + Duration; }
        }

        protected PropertyAnimationBase()
        {
            EasingFunction = new LinearEase();
        }

        public void Update(float frameTime)
        {
            if (frameTime >= BeginTime)
            {
                UpdateOverride(frameTime - BeginTime);
            }
        }

        /// <summary>
        /// Sets the target's property for the frames elapsed since BeginTime (possibly past
        /// Duration).
        /// </summary>
        protected abstract void UpdateOverride(float elapsedTime);

        /// <summary>
        /// The eased share of the way from the start value to the end value: 1 from Duration on.
        /// </summary>
        protected float GetProgress(float elapsedTime)
        {
            return elapsedTime < Duration ? EasingFunction.Ease(elapsedTime, 0, 1, Duration) : 1;
        }
    }
}
