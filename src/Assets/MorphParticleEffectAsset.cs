/*
 * Loads a basic particle effect asset with its Class forced to the MorphParticleEffect type name
 * before the base loader builds it.
 */
using Bismuth.Framework.Assets;
using System.Xml.Serialization;

namespace Mutanimalz.Assets
{
    [XmlType("MorphParticleEffect")]
    public class MorphParticleEffectAsset : BasicParticleEffectAsset
    {
        public override object Load(Bismuth.Framework.XmlContentManager content)
        {
            Class = "Mutanimalz.ParticleEffects.MorphParticleEffect";
            return base.Load(content);
        }
    }
}
