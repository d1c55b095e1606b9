/*
 * Base XML asset type for actors; its XmlInclude lets the serializer read ActiveObject elements,
 * and its Load hook does nothing.
 */
using System.Xml.Serialization;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Storyboarding;
using Microsoft.Xna.Framework;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Assets
{
	[XmlType("Actor")]
	[XmlInclude(typeof(ActiveObjectAsset))]
	public class ActorAsset : XmlAsset
	{
		protected virtual void Load(XmlContentManager content, Actor instance)
		{

		}
	}
}
