/*
 * Describes an animation in XML and builds an Animation from it. The frames come either from the
 * listed Frames or from a grid of equal cells computed here, and the texture is then loaded
 * through the content manager.
 */
using System.Xml.Serialization;
using Bismuth.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bismuth.Framework.Assets
{
    /// <summary>
    /// An Animation: FrameCount frames of FrameWidth x FrameHeight laid out left to right from
    /// (X, Y) of the texture, Columns to a row (all in one row when 0), or the Frames listed.
    /// </summary>
    [XmlInclude(typeof(AnimationReferenceAsset))]
    public class AnimationAsset : XmlAsset
    {
        [XmlAttribute]
        public string TextureAssetName { get; set; }

        [XmlAttribute]
        public int X { get; set; }

        [XmlAttribute]
        public int Y { get; set; }

        [XmlAttribute]
        public int FrameWidth { get; set; }

        [XmlAttribute]
        public int FrameHeight { get; set; }

        [XmlAttribute]
        public int FrameCount { get; set; }

        [XmlAttribute]
        public int Columns { get; set; }

        [XmlAttribute]
        public float FPS { get; set; }

        [XmlAttribute]
        public bool Loop { get; set; }

        public Vector2 Origin { get; set; }

        [XmlArrayItem("Frame")]
        public AnimationFrame[] Frames { get; set; }

        public override object Load(XmlContentManager content)
        {
            AnimationFrame[] frames = Frames;

            if (frames == null)
            {
                // With Columns 0 every frame lands in one row. When FrameCount is also 0 the loop
                // never runs, so the zero modulus is never used.
                int columns = Columns > 0 ? Columns : FrameCount;
                frames = new AnimationFrame[FrameCount];

                for (int i = 0; i < FrameCount; i++)
                {
                    // Frames run left to right, then wrap down a row: with Columns 4, FrameWidth
                    // 32, FrameHeight 16 and X = Y = 0, frame 5 sits at (32, 16).
                    frames[i] = new AnimationFrame
                    {
                        Rectangle = new Rectangle(X + i % columns * FrameWidth, Y + i / columns * FrameHeight, FrameWidth, FrameHeight)
                    };
                }
            }

            // Without a texture name the animation gets a null texture.
            Texture2D texture = string.IsNullOrEmpty(TextureAssetName) ? null : content.Load<Texture2D>(TextureAssetName);
            return new Animation(texture, frames) { Origin = Origin, FPS = FPS, Loop = Loop };
        }
    }
}
