using System.Collections.Generic;

namespace Bismuth.Framework
{
    /// <summary>
    /// The root of an XML content file: the list of its assets.
    /// </summary>
    public class XmlContent
    {
        public List<XmlAsset> Assets { get; set; }

        public XmlContent()
        {
            Assets = new List<XmlAsset>();
        }

        public void Add(XmlAsset asset)
        {
            Assets.Add(asset);
        }
    }
}
