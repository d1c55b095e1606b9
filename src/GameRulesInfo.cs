/*
 * Game-mode settings loaded from XML; Create uses reflection to instantiate the rules class named
 * in Class.
 */
using System;
using Bismuth.Framework;
using Mutanimalz.GameRules;

namespace Mutanimalz
{
    public class GameRulesInfo : XmlAsset
    {
        public string Class { get; set; }
        public string Description { get; set; }
        public float MaxMorphTime { get; set; }
        public float MorphTimeGain { get; set; }
        public int WinningScore { get; set; }

        public override object Load(XmlContentManager content)
        {
            // Description must be present; its {WinningScore} placeholder is filled in at load
            // time.
            Description = Description.Replace("{WinningScore}", WinningScore.ToString());
            return base.Load(content);
        }

        public IGameRules Create(MutanimalzGame game)
        {
             Type type = Type.GetType(Class);
            // The named type must have a constructor taking the game and this info, as
            // TeamDeathMatchGameRules does.
            return (IGameRules)Activator.CreateInstance(type, new object[]{game, this});
        }
    }
}
