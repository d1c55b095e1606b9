using System.Xml.Serialization;

namespace Bismuth.Framework.Storyboarding.EasingFunctions
{
    /// <summary>
    /// A curve from 0 to 1 over normalized time, given by EaseIn and shaped by EasingMode. In XML:
    /// &lt;EasingFunction xsi:type="SineEase" EasingMode="EaseInOut" /&gt;.
    /// </summary>
    [XmlInclude(typeof(LinearEase))]
    [XmlInclude(typeof(PowerEase))]
    [XmlInclude(typeof(SineEase))]
    public abstract class EasingFunctionBase
    {
        [XmlAttribute]
        public EasingMode EasingMode { get; set; }

        /// <summary>
        /// The value at time of a change from start by change over duration.
        /// </summary>
        public float Ease(float time, float start, float change, float duration)
        {
            float t = time / duration;
            float f;

            if (EasingMode == EasingMode.EaseIn)
            {
                f = EaseIn(t);
            }
            else if (EasingMode == EasingMode.EaseOut)
            {
                f = 1 - EaseIn(1 - t);
            }
            else
            {
                f = t < 0.5f ? EaseIn(2 * t) / 2 : 1 - EaseIn(2 - 2 * t) / 2;
            }

            return start + change * f;
        }

        protected abstract float EaseIn(float normalizedTime);
    }
}
