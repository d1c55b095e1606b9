/*
 * Free-for-all scoring rules. Every point of damage a mutanimal deals, directly or through a
 * projectile it owns, is added to its player's score. A kill adds 50 more, and a death with no
 * mutanimal credited costs 50, floored at zero. Health is set to 200 on reset, on spawn, and when
 * a morph ends on a different actor. TakeDamage drives the flow: it subtracts health, awards
 * points, spawns floating point effects through the scene and calls Killed on the target at zero
 * health. It then logs any score change to the scene statistics and declares the attacker the
 * winner once its score reaches WinningScore.
 */
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework;
using Mutanimalz.GameObjects;
using Mutanimalz.ActiveObjects;
using Mutanimalz.Scenes;
using Mutanimalz.Projectiles;
using Mutanimalz.Statistics;

namespace Mutanimalz.GameRules
{
    public class ClassicGameRules : IGameRules
    {
        #region IGameRules Properties

        public string Name
        {
            get { return Info.Name; }
        }

        public BattleScene Scene { get; set; }

        public MutanimalzGame Game { get; set; }

        public bool IsTeamPlay
        {
            get { return false; }
        }

        public GameRulesInfo Info { get; private set; }

        #endregion

        /// <summary>
        /// Actor passed to the last MorphBegin; MorphEnd compares against it to tell whether the
        /// morph produced a different actor.
        /// </summary>
        Actor _prevTarget;

        int _deathPenalty = 50;

        int _killBonus = 50;

        public ClassicGameRules(MutanimalzGame game, GameRulesInfo info)
        {
            Game = game;
            Info = info;
        }

        #region IGameRules Methods

        public void LoadContent()
        {
            
        }

        public void Initialize()
        {

        }

        public void EnterGame(Player player)
        {
            // Logs the starting score, so the statistics have a first point for the player.
            Scene.Statistics.ScoreRecords.Add(new ScoreRecord(player, player.Score, System.DateTime.Now));
        }

        public void Reset(Actor target)
        {
            if (target is Mutanimal)
            {
                Mutanimal mutanimal = (Mutanimal)target;
                mutanimal.HealthPoints = 200;
            }
        }

        public void SpawnBegin(Actor target)
        {
            if (target is Mutanimal)
            {
                Mutanimal mutanimal = (Mutanimal)target;
                mutanimal.HealthPoints = 200;
            }
        }

        public void SpawnEnd(Actor target)
        {
            
        }
        
        public float ReduceDamage(float amount, Actor target, Actor other)
        {
            return amount;
        }

        public void TakeDamage(float amount, Actor target, Actor other)
        {
            // Stunned or morphing mutanimals take no damage and give no points.
            if (target is Mutanimal && !((Mutanimal)target).IsStunned && !((Mutanimal)target).Player.IsMorphing)
            {
                Mutanimal targetMutanimal = (Mutanimal)target;
                Mutanimal otherMutanimal = other as Mutanimal;

                // Scores before any change; they are compared at the end to decide whether to log
                // a new ScoreRecord.
                int targetScore = targetMutanimal != null ? targetMutanimal.Player.Score : 0;
                int otherScore = otherMutanimal != null ? otherMutanimal.Player.Score : 0;

				// A projectile hit is credited to the projectile's owner when that owner is a
				// Mutanimal.
				if (otherMutanimal == null && other is Projectile)
				{
					Projectile projectile = (Projectile)other;
                    otherMutanimal = projectile.Owner as Mutanimal;
                }

				targetMutanimal.HealthPoints -= (int)amount;
				// Points are awarded only while Scene.WinnerPlayerIndex is 0; an attacker on 40
				// hitting for 30 moves to 70.
				if (otherMutanimal != null && Scene.WinnerPlayerIndex == 0)
				{
					otherMutanimal.Player.Score += (int)amount;

                    if(targetMutanimal.Player.Score < 0)
					{
                        targetMutanimal.Player.Score = 0;
					}
				}

				if (Scene.WinnerPlayerIndex == 0)
				{
				    Scene.SpawnPoints(targetMutanimal.DamagePointsParticleEffect, targetMutanimal, (int)amount);
				}

				// At zero or below, Killed is called with the credited attacker, which is null
				// when no mutanimal is credited.
				if (targetMutanimal.HealthPoints <= 0)
				{
					targetMutanimal.Killed(otherMutanimal);
				}

				// These checks run after the kill handling, so any score change made during it is
				// included in the logged record.
				if (targetMutanimal != null && targetMutanimal.Player.Score != targetScore)
				{
					Scene.Statistics.ScoreRecords.Add(new ScoreRecord(targetMutanimal.Player, targetMutanimal.Player.Score, System.DateTime.Now));
				}
				if (otherMutanimal != null && otherMutanimal.Player.Score != otherScore)
				{
					Scene.Statistics.ScoreRecords.Add(new ScoreRecord(otherMutanimal.Player, otherMutanimal.Player.Score, System.DateTime.Now));
				}

				// The winner check runs after each credited hit, with the damage already added to
				// the attacker's score.
				if (otherMutanimal != null && otherMutanimal.Player.Score >= Scene.GameRules.Info.WinningScore)
				{
				    Scene.SetWinningPlayer(otherMutanimal.Player);
				}
			}
        }

        public void Killed(Actor target, Actor other)
        {
			Mutanimal mutanimalOther = other as Mutanimal;
			Mutanimal mutanimalTarget = target as Mutanimal;

			if (mutanimalOther == null && other is Projectile)
			{
				Projectile projectile = (Projectile)other;
				mutanimalOther = projectile.Owner as Mutanimal;
			}

			// A mutanimal killer gets _killBonus (50) and a +50 points effect at its position.
			if (mutanimalOther != null)
            {
                mutanimalOther.Player.Score += _killBonus;

                if (mutanimalTarget.Player.Score < 0)
                {
                    mutanimalTarget.Player.Score = 0;
                }

				Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, mutanimalOther, _killBonus);
			}
            else
            {
                // An Ump that dies with no mutanimal credited loses nothing.
                if(target is Ump)
                {
                    return;
                }
                // target must be a Mutanimal here. A score of 30 drops to -20 and is floored to 0,
                // yet the effect still shows -50.
                mutanimalTarget.Player.Score -= _deathPenalty;
                if (mutanimalTarget.Player.Score < 0)
                {
                    mutanimalTarget.Player.Score = 0;
                }
			    Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, mutanimalTarget, -_deathPenalty);
            }
        }

        public void Destroyed(Actor target)
        {
            
        }

        public void Update(GameTime gameTime)
        {
            
        }

        public void MorphBegin(Actor target)
        {
            _prevTarget = target;
        }

        public void MorphEnd(Actor target)
        {
            Mutanimal mutanimal = target as Mutanimal;
            // Health resets to 200 only when the morph ended on a different actor than MorphBegin
            // saw, and never for an Ump.
            if (_prevTarget != target && mutanimal != null && !(mutanimal is Ump))
            {
                mutanimal.HealthPoints = 200;
            }
        }
		
		public void GameStart()
		{
			
		}

		#endregion
	}
}
