using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Bismuth.Framework.Storyboarding;

namespace Bismuth.Framework.Assets
{
    /// <summary>
    /// A Storyboard: its top-level visuals and its property animations (times in frames).
    /// </summary>
    public class StoryboardAsset : XmlAsset
    {
        [XmlAttribute]
        public bool Loop { get; set; }

        [XmlAttribute]
        public float PauseTime { get; set; }

        [XmlArrayItem("Visual")]
        public List<GameVisualAsset> Visuals { get; set; }

        [XmlArrayItem(typeof(PositionAnimation))]
        [XmlArrayItem(typeof(ScaleAnimation))]
        [XmlArrayItem(typeof(ColorAnimation))]
        public List<PropertyAnimationBase> Animations { get; set; }

        public StoryboardAsset()
        {
            Visuals = new List<GameVisualAsset>();
            Animations = new List<PropertyAnimationBase>();
        }

        /// <summary>
        /// The storyboard takes this asset's animation objects; the visuals are built anew.
        /// </summary>
        public override object Load(XmlContentManager content)
        {
            List<IGameVisual> visuals = Visuals.Select(v => (IGameVisual)v.Load(content)).ToList();
            return new Storyboard(visuals, Animations.Cast<IPropertyAnimation>().ToList()) { Loop = Loop, PauseTime = PauseTime };
        }
    }
}
