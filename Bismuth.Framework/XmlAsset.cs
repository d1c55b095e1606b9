namespace Bismuth.Framework
{
    /// <summary>
    /// An entry of an XML content file, found by its Name. Load builds the runtime object the
    /// entry describes; by default the entry is that object itself.
    /// </summary>
    public class XmlAsset
    {
        public string Name { get; set; }

        public virtual object Load(XmlContentManager content)
        {
            return this;
        }
    }
}
