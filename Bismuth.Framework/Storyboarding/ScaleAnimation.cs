/*
 * Eases the target visual's Scale from From to To, holding To after Duration; unlike the Vector2
 * ends of a position animation, both are plain XML attributes.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.Storyboarding
{
    public class ScaleAnimation : PropertyAnimationBase
    {
        [XmlAttribute]
        public float From { get; set; }

        [XmlAttribute]
        public float To { get; set; }

        protected override void UpdateOverride(float elapsedTime)
        {
            ((GameVisual)Target).Scale = MathHelper.Lerp(From, To, GetProgress(elapsedTime));
        }
    }
}
