/*
 * Describes a tree of visuals in XML and builds the matching GameVisual tree, loading each node's
 * texture and its children recursively.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Bismuth.Framework.Storyboarding;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework.Assets
{
    /// <summary>
    /// A GameVisual and its children. Color defaults to white, Scale to 1, IsVisible to true.
    /// </summary>
    public class GameVisualAsset : XmlAsset
    {
        [XmlAttribute]
        public string TextureAssetName { get; set; }

        public Vector2 Position { get; set; }
        public Vector2 Origin { get; set; }
        public Color Color { get; set; }

        [XmlAttribute]
        public float Scale { get; set; }

        [XmlAttribute]
        public bool IsVisible { get; set; }

        [XmlArrayItem("Visual")]
        public List<GameVisualAsset> Children { get; set; }

        /// <summary>
        /// XmlSerializer keeps these constructor values for anything the XML leaves out. The empty
        /// list lets Load run over a visual that has no children.
        /// </summary>
        public GameVisualAsset()
        {
            Color = Color.White;
            Scale = 1;
            IsVisible = true;
            Children = new List<GameVisualAsset>();
        }

        public override object Load(XmlContentManager content)
        {
            // Name is copied from the XML entry along with the drawing settings.
            GameVisual visual = new GameVisual
            {
                Name = Name,
                Position = Position,
                Origin = Origin,
                Color = Color,
                Scale = Scale,
                IsVisible = IsVisible
            };

            if (!string.IsNullOrEmpty(TextureAssetName))
            {
                visual.Texture = content.Load<Texture2D>(TextureAssetName);
            }

            // Children are built depth first, and each child's Parent is set to the new visual
            // before it joins the visual's Children list.
            foreach (GameVisualAsset childAsset in Children)
            {
                GameVisual child = (GameVisual)childAsset.Load(content);
                child.Parent = visual;
                visual.Children.Add(child);
            }

            return visual;
        }
    }
}
