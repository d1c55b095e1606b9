/*
 * Team game rules. Damage dealt by a mutanimal, or by a projectile a mutanimal owns, adds to that
 * player's score and their team panel's score, and kills add a fixed bonus, both only while
 * Scene.WinnerPlayerIndex is 0. Health is set to 200 on spawn, on reset, and after morphing into a
 * different non-Ump mutanimal. After each hit both panels are compared with the rules'
 * WinningScore, Team A first. Scene must be set before any damage or kill callback runs.
 */
using System;
using Bismuth.Framework.Physics;
using Microsoft.Xna.Framework;
using Mutanimalz.GameObjects;
using Mutanimalz.Projectiles;
using Mutanimalz.Scenes;
using Mutanimalz.Statistics;

namespace Mutanimalz.GameRules
{
    public class TeamClassicGameRules : IGameRules
    {
        /// <summary>
        /// The actor given to MorphBegin, compared in MorphEnd.
        /// </summary>
        private Actor _prevTarget;

        public string Name
        {
            get
            {
                return Info.Name;
            }
        }

        public BattleScene Scene { get; set; }
        public MutanimalzGame Game { get; set; }
        public bool IsTeamPlay { get { return true; } }
        public GameRulesInfo Info { get; private set; }

        private int _killBonus = 50;

        public TeamClassicGameRules( MutanimalzGame game, GameRulesInfo info )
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

        public void EnterGame(Player player)
        {
            Scene.Statistics.ScoreRecords.Add(new ScoreRecord(player, player.Score, DateTime.Now));
        }

        public void Reset( Actor target )
        {
            if( target is Mutanimal )
            {
                var mutanimal = (Mutanimal)target;
                mutanimal.HealthPoints = 200;
            }
        }

        public void SpawnBegin( Actor target )
        {
            if( target is Mutanimal )
            {
                var mutanimal = (Mutanimal)target;
                mutanimal.HealthPoints = 200;
            }
        }

        public void SpawnEnd( Actor target )
        {
            
        }

        /// <summary>
        /// Damage passes through unchanged.
        /// </summary>
        public float ReduceDamage(float amount, Actor target, Actor other)
        {
            return amount;
        }

        public void TakeDamage( float amount, Actor target, Actor other )
        {
            // Non-mutanimal targets, and mutanimals that are stunned or whose player is morphing,
            // take no damage here at all.
            if (target is Mutanimal && !((Mutanimal)target).IsStunned && !((Mutanimal)target).Player.IsMorphing)
            {
                var mutanimal = (Mutanimal)target;

                var otherMutanimal = other as Mutanimal;

                // A projectile hit is credited to its Owner when that owner is a Mutanimal; any
                // other attacker earns nothing.
                if (otherMutanimal == null && other is Projectile)
                {
                    var projectile = (Projectile)other;
                    otherMutanimal = projectile.Owner as Mutanimal;
                }

                if (otherMutanimal != null && Scene.WinnerPlayerIndex == 0)
                {
                    // Score gains the truncated damage (12.7 → 12), even when it exceeds the
                    // target's remaining health.
                    otherMutanimal.Player.Score += (int)amount;
                    if (otherMutanimal.Team == Team.A)
                    {
                        Scene.TeamAPanel.Score += (int)amount;
                    }

                    if (otherMutanimal.Team == Team.B)
                    {
                        Scene.TeamBPanel.Score += (int)amount;
                    }
                }

                // Health always drops, even after a winner is set; only scoring freezes.
                mutanimal.HealthPoints -= (int)amount;

                if( Scene.WinnerPlayerIndex == 0 )
                {
                    Scene.SpawnPoints( mutanimal.DamagePointsParticleEffect, mutanimal, (int)amount );
                }

                if ( mutanimal.HealthPoints <= 0 )
                {
                    // The kill is credited to the scoring mutanimal, which is null for attackers
                    // that are not mutanimals.
                    mutanimal.Killed( otherMutanimal );
                }

                if (otherMutanimal != null)
                {
                    // A score record is added after every hit with a mutanimal attacker.
                    Scene.Statistics.ScoreRecords.Add(new ScoreRecord(otherMutanimal.Player, otherMutanimal.Player.Score, DateTime.Now));
                }

                // This runs on every hit, so once a panel reaches the threshold, SetWinningTeam is
                // called again on later hits; Team A is checked first.
                if( Scene.TeamAPanel.Score >= Scene.GameRules.Info.WinningScore )
                {
                    Scene.SetWinningTeam(Team.A);
                }
                else if ( Scene.TeamBPanel.Score >= Scene.GameRules.Info.WinningScore )
                {
                    Scene.SetWinningTeam(Team.B);
                }
            }
        }

        public void Killed(Actor target, Actor other)
        {
            var otherMutanimal = other as Mutanimal;

            if (otherMutanimal == null && other is Projectile)
            {
                var projectile = (Projectile)other;
                otherMutanimal = projectile.Owner as Mutanimal;
            }

            // As for damage, a kill scores only while no winner is set.
            if (otherMutanimal != null && Scene.WinnerPlayerIndex == 0)
            {
                // Each kill adds 50 to the killer's score and team panel.
                otherMutanimal.Player.Score += _killBonus;
                if (otherMutanimal.Team == Team.A)
                {
                    Scene.TeamAPanel.Score += _killBonus;
                }

                if (otherMutanimal.Team == Team.B)
                {
                    Scene.TeamBPanel.Score += _killBonus;
                }

                Scene.SpawnPoints( Scene.ParticleEffects.WinPointsParticleEffect, otherMutanimal, _killBonus );
            }
        }

        public void Destroyed( Actor target )
        {
            
        }

        public void Update( GameTime gameTime )
        {
            
        }

        public void MorphBegin( Actor target )
        {
            _prevTarget = target;
        }

        public void MorphEnd( Actor target )
        {
            var mutanimal = target as Mutanimal;

            // Health resets only when the morph ends on a different actor from the one it began
            // with and that actor is a non-Ump Mutanimal.
            if( _prevTarget != target && mutanimal != null && !(mutanimal is Ump) )
            {
                mutanimal.HealthPoints = 200;
            }
        }

        public void GameStart()
        {
            
        }
    }
}
