using Mutanimalz.Scenes;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.Statistics
{
    /// <summary>
    /// A player profile: the name shown on the HUD, the winner banner and the graph legend, and
    /// the personal colour row of the ColorScheme.
    /// Ties a player index to its statistics record within a scene.
    /// </summary>
    public class Individual
    {
        public BattleScene Scene { get; set; }
        public int PlayerIndex { get; set; }
        public PlayerStat Stat { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Personal ColorScheme row, 0..6: the winner font has 7 personal colours, and
        /// TeamButton and GameObjectiveMarker hold 8.
        /// </summary>
        public int ColorIndex { get; set; }

        /// <summary>
        /// The ColorScheme row a fighter of this player is drawn with: the personal row outside
        /// teams, its shade in the team's band of 8 rows otherwise (8..15 team A, 16..23 team B),
        /// as TeamButton indexes its recoloured textures.
        /// </summary>
        public int GetColorIndex(Team team)
        {
            return ColorIndex + (int)team * 8;
        }

        /// <summary>
        /// The default profiles P1..P4 in colours 0..3, one for each player input (BattleScene
        /// gives input i the profile i).
        /// </summary>
        public static Individual[] Create()
        {
            Individual[] individuals = new Individual[4];
            for (int i = 0; i < individuals.Length; i++)
            {
                individuals[i] = new Individual() { Name = "P" + (i + 1), ColorIndex = i };
            }
            return individuals;
        }

        /// <summary>
        /// "Name,ColorIndex", the pair GameReplayInfo.Write stores and Read splits back.
        /// </summary>
        public override string ToString()
        {
            return Name + "," + ColorIndex;
        }
    }
}
