using System.Xml.Serialization;
using Bismuth.Framework.Particles;

namespace Bismuth.Framework.Assets
{
    /// <summary>
    /// Loads the effect named Effect in the XML file File (the file's first entry when Effect is
    /// empty). The effect is shared with every other load of it unless Unique is set.
    /// </summary>
    public class ParticleEffectReferenceAsset : ParticleEffectAsset
    {
        [XmlAttribute]
        public string File { get; set; }

        [XmlAttribute]
        public string Effect { get; set; }

        [XmlAttribute]
        public bool Unique { get; set; }

        public override object Load(XmlContentManager content)
        {
            return content.Load<IParticleEffect>(File, string.IsNullOrEmpty(Effect) ? null : Effect, Unique);
        }
    }
}
