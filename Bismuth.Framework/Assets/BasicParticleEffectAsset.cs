/*
 * Builds a particle effect from XML settings. It creates the effect type, lays every given setting
 * over the instance's own defaults, converts the angle ranges from degrees to radians, and
 * attaches an optional texture and an animation loaded through the content manager.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Helpers;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework.Assets
{
    /// <summary>
    /// Settings of a BasicParticleEffect, or of the subclass named by Class (a full type name,
    /// found among the loaded assemblies; it needs a parameterless constructor). Settings left out
    /// keep the effect's defaults. Angles are written in degrees.
    /// </summary>
    public class BasicParticleEffectAsset : ParticleEffectAsset
    {
        [XmlAttribute]
        public string Class { get; set; }

        [XmlAttribute]
        public string TextureAssetName { get; set; }

        public RandomInt SpawnCount { get; set; }
        public RandomVector2 SpawnPosition { get; set; }
        public RandomFloat InitialVelocity { get; set; }
        public RandomFloat Direction { get; set; }
        public RandomFloat InitialRotation { get; set; }
        public RandomFloat AngularVelocity { get; set; }
        public RandomFloat Duration { get; set; }
        public RandomFloat Scale { get; set; }
        public Vector2 Gravity { get; set; }
        public Color[] Colors { get; set; }
        public AnimationReferenceAsset AnimationReference { get; set; }

        public override object Load(XmlContentManager content)
        {
            // If Class names a type that does not derive from BasicParticleEffect, this cast
            // throws InvalidCastException.
            BasicParticleEffect effect = (BasicParticleEffect)Activator.CreateInstance(GetEffectType());

            effect.SpawnCount = SpawnCount ?? effect.SpawnCount;
            effect.SpawnPosition = SpawnPosition ?? effect.SpawnPosition;
            effect.InitialVelocity = InitialVelocity ?? effect.InitialVelocity;
            effect.Direction = ToRadians(Direction) ?? effect.Direction;
            effect.InitialRotation = ToRadians(InitialRotation) ?? effect.InitialRotation;
            effect.AngularVelocity = ToRadians(AngularVelocity) ?? effect.AngularVelocity;
            effect.Duration = Duration ?? effect.Duration;
            effect.Scale = Scale ?? effect.Scale;
            // Gravity and Colors are copied as they stand, so an absent Gravity sets a zero vector
            // and absent Colors set null over the effect's own values.
            effect.Gravity = Gravity;
            effect.Colors = Colors;

            if (!string.IsNullOrEmpty(TextureAssetName))
            {
                effect.Texture = content.Load<Texture2D>(TextureAssetName);
            }

            if (AnimationReference != null)
            {
                effect.Animation = (Animation)AnimationReference.Load(content);
            }

            return effect;
        }

        private Type GetEffectType()
        {
            if (string.IsNullOrEmpty(Class))
            {
                return typeof(BasicParticleEffect);
            }

            // Type.GetType finds a plain full name only in the calling assembly or the core
            // library, or finds an assembly-qualified name. Otherwise every loaded assembly is
            // searched in order and the first match wins.
            Type type = Type.GetType(Class) ?? AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(Class))
                .FirstOrDefault(t => t != null);

            // An unknown name fails here with a TypeLoadException that carries the name.
            return type ?? throw new TypeLoadException("No particle effect class " + Class + " is loaded.");
        }

        private static RandomFloat ToRadians(RandomFloat degrees)
        {
            // Both ends convert separately: 0 to 90 degrees becomes 0 to about 1.571 radians. Null
            // stays null, so the caller keeps its default.
            return degrees == null ? null : new RandomFloat(MathHelper.ToRadians(degrees.Min), MathHelper.ToRadians(degrees.Max));
        }
    }
}
