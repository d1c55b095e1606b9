/*
 * Deserializes a damage particle effect definition from XML and turns it into a ready
 * DamageParticleEffect. Ranges, duration and scale are copied straight across, angles are
 * converted from degrees to radians, and each texture asset name is loaded through the content
 * manager.
 */
using Bismuth.Framework;
using Mutanimalz.ParticleEffects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace Mutanimalz.Assets
{
    [XmlType("DamageParticleEffect")]
    public class DamageParticleEffectAsset : XmlAsset
    {
        [XmlArrayItem("TextureAssetName")]
        public string[] Textures { get; set; }

        public Vector2 InitialPositionMin { get; set; }
        public Vector2 InitialPositionMax { get; set; }
        public Vector2 InitialVelocityMin { get; set; }
        public Vector2 InitialVelocityMax { get; set; }
        public float InitialRotationMin { get; set; }
        public float InitialRotationMax { get; set; }
        public float InitialRotationVelocityMin { get; set; }
        public float InitialRotationVelocityMax { get; set; }
        public float InitialDuration { get; set; }
        public float InitialScale { get; set; }
        
        public override object Load(XmlContentManager content)
        {
            DamageParticleEffect effect = new DamageParticleEffect();
            effect.InitialPositionMin = InitialPositionMin;
            effect.InitialPositionMax = InitialPositionMax;
            effect.InitialVelocityMin = InitialVelocityMin;
            effect.InitialVelocityMax = InitialVelocityMax;
            // The XML stores rotation and rotation speed in degrees; for example, 90 becomes about
            // 1.5708 radians.
            effect.InitialRotationMin = MathHelper.ToRadians(InitialRotationMin);
            effect.InitialRotationMax = MathHelper.ToRadians(InitialRotationMax);
            effect.InitialRotationVelocityMin = MathHelper.ToRadians(InitialRotationVelocityMin);
            effect.InitialRotationVelocityMax = MathHelper.ToRadians(InitialRotationVelocityMax);
            effect.InitialDuration = InitialDuration;
            effect.InitialScale = InitialScale;

            // At least one texture name is required, because the origin below reads the first
            // loaded texture.
            effect.Textures = new Texture2D[Textures.Length];
            for (int i = 0; i < Textures.Length; i++)
            {
                effect.Textures[i] = content.Load<Texture2D>(Textures[i]);
            }
            // The origin is the center of the first texture only, for example (8, 4) for a 16x8
            // texture, and it is used for every texture in the effect.
            effect.Origin = new Vector2(effect.Textures[0].Width, effect.Textures[0].Height) * 0.5f;

            return effect;
        }
    }
}
