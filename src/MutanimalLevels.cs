using Bismuth.Framework;
using Bismuth.Framework.Mathematics;

namespace Mutanimalz
{
    /// <summary>
    /// XML asset holding a fighter's settings for each level.
    /// One named set of per-level mutanimal definitions; Name becomes the key of the lookup built
    /// in BattleScene.LoadContent.
    /// </summary>
    public class MutanimalLevels : XmlAsset
    {
        public MutanimalInfo[] Levels { get; set; }
    }
}
