using System.Xml.Serialization;

namespace Bismuth.Framework.Assets
{
    /// <summary>
    /// An XML entry whose Load gives an IParticleEffect. Registering this type with the
    /// XmlContentManager brings in the framework's effect assets.
    /// </summary>
    [XmlInclude(typeof(BasicParticleEffectAsset))]
    [XmlInclude(typeof(ParticleEffectReferenceAsset))]
    public abstract class ParticleEffectAsset : XmlAsset
    {
    }
}
