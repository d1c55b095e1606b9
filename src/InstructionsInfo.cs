/*
 * Holds instruction-page data loaded from XML: a title, positioned text areas with per-line
 * colors, and positioned images. The XmlIgnore members are not read by the serializer and are
 * filled in separately.
 */
using Bismuth.Framework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace Mutanimalz
{
	public class InstructionsInfo : XmlAsset
	{
		public string Title { get; set; }
		public TextArea[] TextAreas { get; set; }
		public Image[] Images { get; set; }
	}

	public class ColorItem
	{
		/// <summary>
		/// Read from an XML attribute rather than a child element.
		/// </summary>
		[XmlAttribute]
		public int LineIndex { get; set; }
		public Color Color { get; set; }
	}

	public class TextArea
	{
		public Vector2 Position { get; set; }
		public string Text { get; set; }
		public ColorItem[] TextColorItems { get; set; }

		[XmlIgnore]
		public string[] TextLines { get; set; }
		[XmlIgnore]
		public Color[] TextColors { get; set; }
	}

	public class Image
	{
		public Vector2 Position { get; set; }
		public string TextureAsset { get; set; }

		[XmlIgnore]
		public Texture2D Texture { get; set; }
	}
}
