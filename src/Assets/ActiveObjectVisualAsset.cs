/*
 * Describes in XML how an active object looks and collides, and turns that description into a
 * runtime ActiveObjectVisual. The XML serializer fills the properties. Load then copies the plain
 * values across and resolves asset names through the content manager into textures, an animation
 * and an optional collision mask.
 */
using System.Xml.Serialization;
using Bismuth.Framework;
using Bismuth.Framework.Assets;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Collision;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Assets
{
    /// <summary>
    /// The XML element is named ActiveObjectVisual rather than after the class, and the properties
    /// marked XmlAttribute below are read from that element's attributes instead of child elements.
    /// </summary>
    [XmlType("ActiveObjectVisual")]
    public class ActiveObjectVisualAsset : XmlAsset
    {
        public string TextureAssetName { get; set; }
        public AnimationReferenceAsset AnimationReference { get; set; }
        public Vector2 Origin { get; set; }

        [XmlAttribute]
        public SpriteEffects SpriteEffects { get; set; }
        [XmlAttribute]
        public ActivationState ActivationState { get; set; }
        [XmlAttribute]
        public OverlappingState OverlappingState { get; set; }
        [XmlAttribute]
        public bool StopAnimationWhenDeactivated { get; set; }
        [XmlAttribute]
        public bool UseClipping { get; set; }

        public BoundingBox2D ClippingBox { get; set; }

        public string CollisionMaskAssetName { get; set; }
        public Vector2 CollisionMaskOrigin { get; set; }

        public override object Load(XmlContentManager content)
        {
            ActiveObjectVisual visual = new ActiveObjectVisual();

            // Texture and animation are both optional; a missing name or reference leaves the
            // visual's field at its default.
            if (!string.IsNullOrEmpty(TextureAssetName))
                visual.Texture = content.Load<Texture2D>(TextureAssetName);

            if (AnimationReference != null)
                visual.Animation = (Animation)AnimationReference.Load(content);

            visual.Origin = this.Origin;
            visual.SpriteEffects = this.SpriteEffects;
            visual.ActivationState = this.ActivationState;
            visual.OverlappingState = this.OverlappingState;
            visual.StopAnimationWhenDeactivated = this.StopAnimationWhenDeactivated;
            visual.UseClipping = this.UseClipping;
            visual.ClippingBox = this.ClippingBox;

            // A mask is built only when a mask asset is named. ComputeHeights runs last, after the
            // mask's texture and origin have been assigned.
            if (!string.IsNullOrEmpty(CollisionMaskAssetName))
            {
                visual.CollisionMask = new CollisionMask();
                visual.CollisionMask.Texture = content.Load<Texture2D>(CollisionMaskAssetName);
                visual.CollisionMask.Origin = CollisionMaskOrigin;
                visual.CollisionMask.ComputeHeights();
            }

            return visual;
        }
    }
}
