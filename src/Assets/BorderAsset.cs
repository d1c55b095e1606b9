using System;
using System.Xml.Serialization;
using Bismuth.Framework;
using Bismuth.Framework.Mathematics;
using Mutanimalz.Collision;

namespace Mutanimalz.Assets
{
    [XmlType("Border")]
    public class BorderAsset : XmlAsset
    {
        /// <summary>
        /// Gets or sets a value that represents the border.
        /// </summary>
        public BoundingBox2D BoundingBox { get; set; }
        /// <summary>
        /// Gets or sets a value that represents the mode of the border.
        /// </summary>
        public BorderMode Mode { get; set; }
        /// <summary>
        /// Gets or sets the literal .NET type name.
        /// </summary>
        public String TypeName { get; set; }

        /// <summary>
        /// Returns the real object represented by the asset.
        /// </summary>
        public override object Load(XmlContentManager content)
        {
            // Type.GetType returns null when TypeName cannot be resolved. Types outside this
            // assembly and mscorlib need an assembly-qualified name, and a null TypeName throws.
            return new Border { BoundingBox = this.BoundingBox, Mode = this.Mode, Type = Type.GetType(this.TypeName) };
        }
    }
}
