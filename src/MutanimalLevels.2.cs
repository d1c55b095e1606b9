using System.Xml.Serialization;

namespace Mutanimalz
{
    /// <summary>
    /// One named set of per-level mutanimal definitions; Name becomes the key of the lookup built
    /// in BattleScene.LoadContent.
    /// </summary>
    public class MutanimalLevels
    {
        public string Name
        {
            get;
            set;
        }

        public MutanimalInfo[] Levels
        {
            get;
            set;
        }
    }
}
