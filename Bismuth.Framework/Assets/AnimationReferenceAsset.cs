using Bismuth.Framework.Graphics;

namespace Bismuth.Framework.Assets
{
    /// <summary>
    /// The animation Name of the XML file File, as a reset copy with its own playback state and
    /// texture reference.
    /// </summary>
    public class AnimationReferenceAsset : XmlAsset
    {
        public string File { get; set; }

        public override object Load(XmlContentManager content)
        {
            Animation animation = new Animation(content.Load<Animation>(File, Name));
            animation.Reset();
            return animation;
        }
    }
}
