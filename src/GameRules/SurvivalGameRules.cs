/*
 * Implements last-player-standing rules, where a player's Score counts remaining lives, starting
 * at Info.WinningScore. Each spawn grants a cloned super shield and 200 health. Damage is applied
 * here, and hits from projectiles are credited to the projectile's owner. A death costs a life
 * only when more than one player is in the game and the victim holds no shield. At zero lives,
 * respawning stops. After each kill, CheckForWinner declares the one player still allowed to
 * respawn the winner. LoadContent must run before SpawnBegin, because it creates the shield
 * template.
 */
using Microsoft.Xna.Framework;
using Mutanimalz.GameObjects;
using Mutanimalz.Inventories.PowerUps;
using Mutanimalz.Projectiles;
using Mutanimalz.Scenes;
using Mutanimalz.Statistics;
using System;
using System.Collections.Generic;

namespace Mutanimalz.GameRules
{
	public class SurvivalGameRules : IGameRules
	{
		public string Name { get { return Info.Name; } }
		public BattleScene Scene { get; set; }
		public MutanimalzGame Game { get; set; }
		public bool IsTeamPlay { get { return false; } }
		public GameRulesInfo Info { get; private set; }
		private List<Player> _players = new List<Player>();

		private SuperShieldPowerUp _superShieldPowerUp;

		public SurvivalGameRules(MutanimalzGame game, GameRulesInfo info)
		{
			Game = game;
			Info = info;
		}

		public void LoadContent()
		{
			_superShieldPowerUp = new SuperShieldPowerUp(Game);
			_superShieldPowerUp.LoadContent();
		}

		public void Initialize()
		{
			_players.Clear();
		}

		public void GameStart()
		{ }

		public void EnterGame(Player player)
		{
			// Logs the starting score so the statistics begin at the full life count.
			player.Score = Info.WinningScore;
			player.AutoSpawn = true;
			_players.Add(player);
			Scene.Statistics.ScoreRecords.Add(new ScoreRecord(player, player.Score, DateTime.Now));
		}

		public void Reset(Actor target)
		{ }

		public void SpawnBegin(Actor target)
		{
			if (target is Mutanimal)
			{
				Mutanimal mutanimal = (Mutanimal)target;

				// Add super shield power to protect from lava at start
				mutanimal.Inventory.Add((SuperShieldPowerUp)_superShieldPowerUp.Clone());

				// Boosted starting HP
				mutanimal.HealthPoints = 200;
			}
		}

		public void SpawnEnd(Actor target)
		{ }

		public float ReduceDamage(float amount, Actor target, Actor other)
		{
			return amount;
		}

		public void TakeDamage(float amount, Actor target, Actor other)
		{
			// Stunned or morphing mutanimals take no damage at all.
			if (target is Mutanimal && !((Mutanimal)target).IsStunned && !((Mutanimal)target).Player.IsMorphing)
			{
				Mutanimal mutanimal = (Mutanimal)target;
				Mutanimal otherMutanimal = other as Mutanimal;

				// Credits a projectile hit to the projectile's owner when that owner is a
				// Mutanimal; otherwise the kill has no Mutanimal killer.
				if (otherMutanimal == null && other is Projectile)
				{
					Projectile projectile = (Projectile)other;
					otherMutanimal = projectile.Owner as Mutanimal;
				}

				// Take the damage
				mutanimal.HealthPoints -= (int)amount;

				// Check if target is killed
				if (mutanimal.HealthPoints <= 0)
				{
					mutanimal.Killed(otherMutanimal);
				}
			}
		}

		public void Killed(Actor target, Actor other)
		{
			// Get victim
			Mutanimal victim = target as Mutanimal;

			int oldScore = victim != null ? victim.Player.Score : 0;

			// A solo player never loses lives, and the shield granted at spawn makes the victim's
			// death free while it is held.
			if (victim != null && _players.Count > 1 &&
				!(victim.InventoryContains<SuperShieldPowerUp>()))
			{
				// Decrement victims score
				victim.Player.Score--;

				// A player who runs out of lives is kept from respawning, which is what
				// CheckForWinner counts.
				if (victim.Player.Score < 1)
					victim.Player.AllowRespawn = false;

				Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, victim, -1);
			}

			// Logs a record only when the score actually changed, so shielded and solo deaths add
			// no record.
			if (victim != null && victim.Player.Score != oldScore)
			{
				Scene.Statistics.ScoreRecords.Add(new ScoreRecord(victim.Player, victim.Player.Score, DateTime.Now));
			}

			// Check to see if there is a winner
			CheckForWinner();
		}

		/// <summary>
		/// With three players where two can no longer respawn, the count is 1 and the remaining
		/// player wins; a count of 0 declares no winner.
		/// </summary>
		private void CheckForWinner()
		{
			if (_players.Count > 1)
			{
				int count = 0;
				Player player = null;

				for (int i = 0; i < _players.Count; i++)
				{
					if (_players[i].AllowRespawn)
					{
						count++;
						player = _players[i];
					}
				}

				if (count == 1)
				{
					Scene.SetWinningPlayer(player);
				}
			}
			else if (_players.Count > 0)
			{
				if (!_players[0].AllowRespawn)
				{
					_players.Clear();
				}
			}
		}

		public void Destroyed(Actor target)
		{ }

		public void Update(GameTime gameTime)
		{ }

		public void MorphBegin(Actor target)
		{ }

		public void MorphEnd(Actor target)
		{ }
	}
}
