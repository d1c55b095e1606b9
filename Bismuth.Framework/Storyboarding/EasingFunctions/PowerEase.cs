using System;
using System.Xml.Serialization;

namespace Bismuth.Framework.Storyboarding.EasingFunctions
{
    /// <summary>
    /// t to the Power (2 unless given): quadratic, cubic and so on.
    /// </summary>
    public class PowerEase : EasingFunctionBase
    {
        [XmlAttribute]
        public float Power { get; set; }

        public PowerEase()
        {
            Power = 2;
        }

        protected override float EaseIn(float normalizedTime)
        {
            return (float)Math.Pow(normalizedTime, Power);
        }
    }
}
