/*
 * Game rules whose hooks all do nothing: each void method is empty, and ReduceDamage ignores its
 * arguments and returns 0. The object only holds the game, the rules info, a scene and a team-play
 * flag for others to read.
 */
using Microsoft.Xna.Framework;
using Mutanimalz.GameObjects;
using Mutanimalz.Scenes;

namespace Mutanimalz.GameRules
{
    public class ReplayGameRules : IGameRules
    {
        public string Name
        {
            // Forwarded from Info, so Name is whatever the rules info passed to the constructor
            // holds.
            get { return Info.Name; }
        }
        
        public BattleScene Scene { get; set; }
        
        public MutanimalzGame Game { get; set; }
        
        public bool IsTeamPlay { get; set; }
        
        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        public GameRulesInfo Info { get; private set; }
        
        public ReplayGameRules(MutanimalzGame game, GameRulesInfo info)
        {
            Game = game;
            Info = info;
        }

        public void LoadContent()
        {
            
        }

        public void Initialize()
        {
            
        }

        public void GameStart()
        {
            
        }

        public void EnterGame(Player player)
        {
            
        }

        public void Reset(Actor target)
        {
            
        }

        public void SpawnBegin(Actor target)
        {
            
        }

        public void SpawnEnd(Actor target)
        {
            
        }
        
        public float ReduceDamage(float amount, Actor target, Actor other)
        {
            // Returned for every call, whatever amount, target or other actor is passed.
            return 0f;
        }

        public void TakeDamage(float amount, Actor target, Actor other)
        {
            
        }

        public void Killed(Actor target, Actor other)
        {
            
        }

        public void Destroyed(Actor target)
        {
            
        }

        public void Update(GameTime gameTime)
        {
            
        }
        
        public void MorphBegin(Actor target)
        {
            
        }
        
        public void MorphEnd(Actor target)
        {
            
        }
    }
}
