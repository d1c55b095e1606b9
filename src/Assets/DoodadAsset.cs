/*
 * Builds a runtime Doodad from a deserialized XML description. Load copies the plain values onto
 * the Doodad. It then loads a texture, a started animation and a particle effect, each only when
 * its reference is present. A loaded effect is hooked into the game's shared particle pool, so
 * Load needs a MutanimalzGame under the "Game" load parameter whenever a particle effect is
 * referenced.
 */
using Bismuth.Framework;
using Mutanimalz.GameObjects;
using Bismuth.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Assets;
using Bismuth.Framework.Particles;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Mutanimalz.Assets
{
    /// <summary>
    /// XmlType makes the serializer read and write this class under the element name Doodad.
    /// </summary>
    [XmlType("Doodad")]
    public class DoodadAsset
           : XmlAsset
    {
        public string TextureAssetName { get; set; }
        public AnimationReferenceAsset AnimationReference { get; set; }
        public ParticleEffectReferenceAsset ParticleEffectReference { get; set; }
        public float ParticleEmitterSpawnRate { get; set; }
        public Color Color { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 Origin { get; set; }
        public SpriteEffects SpriteEffects { get; set; }
        public float Opacity { get; set; }
        public Rectangle Rectangle { get; set; }

        public override object Load(XmlContentManager content)
        {
            MutanimalzGame game = content.LoadParameters["Game"] as MutanimalzGame;

            Doodad doodad = new Doodad();
            doodad.Position = Position;
            // PreviousPosition starts equal to Position, so the doodad begins with no movement
            // between frames.
            doodad.PreviousPosition = Position;
            doodad.Origin = Origin;
            doodad.SpriteEffects = SpriteEffects;
            doodad.ParticleEmitter.SpawnRate = ParticleEmitterSpawnRate;
            doodad.Opacity = Opacity;
            doodad.Color = Color;
            doodad.Rectangle = Rectangle;

            if (!string.IsNullOrEmpty(TextureAssetName))
            {
                doodad.Texture = content.Load<Texture2D>(TextureAssetName);
            }

            if (AnimationReference != null)
            {
                doodad.Animation = AnimationReference.Load(content) as Animation;
                // Play is called here so the animation runs from the moment of loading.
                doodad.Animation.Play();
            }

            if (ParticleEffectReference != null)
            {
                doodad.ParticleEmitter.ParticleEffect = ParticleEffectReference.Load(content) as IParticleEffect;
                doodad.ParticleEmitter.ParticleEffect.Pool = game.ParticlePool;
            }

            return doodad;
        }
    }
}
