using Mutanimalz.Scenes;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.Statistics
{
    /// <summary>
    /// Ties a player index to its statistics record within a scene.
    /// </summary>
    public class Individual
    {
        public BattleScene Scene { get; set; }
        public int PlayerIndex { get; set; }
        public PlayerStat Stat { get; set; }
    }
}
