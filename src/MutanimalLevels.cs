using Bismuth.Framework;
using Bismuth.Framework.Content;
using Bismuth.Framework.Mathematics;

namespace Mutanimalz
{
    /// <summary>
    /// XML asset holding a fighter's settings for each level.
    /// </summary>
    public class MutanimalLevels : XmlAsset
    {
        public MutanimalInfo[] Levels { get; set; }
    }
}
