/*
 * Loads a PlayerStart like any active object, then adds an optional colored texture by asset name.
 */
using System.Xml.Serialization;
using Bismuth.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Assets
{
    [XmlType("PlayerStart")]
    public class PlayerStartAsset : ActiveObjectAsset
    {
        public string ColoredTextureAssetName { get; set; }

        public override object Load(XmlContentManager content)
        {
            // The base Load must produce a PlayerStart, so the asset's Class has to name
            // PlayerStart or a subclass; otherwise this cast throws InvalidCastException.
            PlayerStart playerStart = (PlayerStart)base.Load(content);

            if (!string.IsNullOrEmpty(ColoredTextureAssetName))
            {
                playerStart.ColoredTexture = content.Load<Texture2D>(ColoredTextureAssetName);
            }

            return playerStart;
        }
    }
}
