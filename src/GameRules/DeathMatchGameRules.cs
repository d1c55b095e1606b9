/*
 * Free-for-all scoring: each spawning Mutanimal gets 200 health and a cloned super-shield
 * power-up, damage is subtracted straight from health, and a kill gives the killer one point. A
 * death with no killer is credited to the last Mutanimal that hit the victim within the previous
 * 2000 ms; failing that, the victim loses a point unless it holds a super shield. Every score
 * change is logged to the scene's statistics, and reaching Info.WinningScore hands the scorer to
 * Scene.SetWinningPlayer.
 */
using System;

using Microsoft.Xna.Framework;

using Mutanimalz.GameObjects;
using Mutanimalz.Inventories;
using Mutanimalz.Inventories.PowerUps;
using Mutanimalz.Scenes;
using Mutanimalz.Statistics;

namespace Mutanimalz.GameRules
{
    public class DeathMatchGameRules : IGameRules
    {
        #region fields
        private SuperShieldPowerUp _superShieldPowerUp;
        #endregion

        #region properties
        public string Name
        {
            get { return Info.Name; }
        }

        public BattleScene Scene
        {
            get;
            set;
        }

        public MutanimalzGame Game
        {
            get;
            set;
        }

        public bool IsTeamPlay
        {
            get { return false; }
        }

        public GameRulesInfo Info
        {
            get;
            private set;
        }
        #endregion

        #region fields
        /// <summary>
        /// Indexed by the victim's PlayerIndex, so indices 0 to 4 fit; a timer holds the
        /// milliseconds left in which that slot's attacker still gets credit.
        /// </summary>
        private Mutanimal[] _lastHitBy = new Mutanimal[5];
        private float[] _lastHitByTimers = new float[5];
        #endregion

        #region ctor
        public DeathMatchGameRules(MutanimalzGame game, GameRulesInfo info)
        {
            Game = game;
            Info = info;
        }
        #endregion

        #region methods
        public void LoadContent()
        {
            _superShieldPowerUp = new SuperShieldPowerUp(Game);
            _superShieldPowerUp.LoadContent();
        }

        public void Initialize() { }

        public void GameStart() { }

        public void EnterGame(Player player)
        {
            // Logs the player's score at the moment of entry.
            Scene.Statistics.ScoreRecords.Add(new ScoreRecord(player, player.Score, DateTime.Now));
        }

        public void Reset(Actor target) { }

        public void SpawnBegin(Actor target)
        {
            if (target is Mutanimal)
            {
                Mutanimal mutanimal = (Mutanimal)target;
                mutanimal.Inventory.Add((Inventory)_superShieldPowerUp.Clone());
                mutanimal.HealthPoints = 200;
            }
        }

        public void SpawnEnd(Actor target) { }

        public float ReduceDamage(float amount, Actor target, Actor other)
        {
            return amount;
        }

        public void TakeDamage(float amount, Actor target, Actor other)
        {
            // Hits on a stunned Mutanimal, or one whose player is mid-morph, change nothing, not
            // even the last-hit record; non-Mutanimal targets are ignored too.
            if (target is Mutanimal && !((Mutanimal)target).IsStunned && !((Mutanimal)target).Player.IsMorphing)
            {
                Mutanimal targetMutanimal = (Mutanimal)target;

                Mutanimal otherMutanimal = other as Mutanimal;

                // Projectile hits are credited to the Mutanimal that owns the projectile.
                if (otherMutanimal == null && other is Projectiles.Projectile)
                {
                    Projectiles.Projectile projectile = (Projectiles.Projectile)other;
                    otherMutanimal = projectile.Owner as Mutanimal;
                }

                // The amount is truncated, so 7.9 damage takes 7 health.
                targetMutanimal.HealthPoints -= (int)amount;

                if (otherMutanimal != null)
                {
                    int targetIndex = targetMutanimal.Player.PlayerIndex;
                    _lastHitBy[targetIndex] = otherMutanimal;
                    // Each credited hit restarts a 2000 ms window for that attacker.
                    _lastHitByTimers[targetIndex] = 2000;
                }

                if (targetMutanimal.HealthPoints <= 0)
                {
                    targetMutanimal.Killed(otherMutanimal);
                }
            }
        }

        public void Killed(Actor target, Actor other)
        {
            Mutanimal otherMutanimal = other as Mutanimal;
            Mutanimal targetMutanimal = target as Mutanimal;

            if (otherMutanimal == null && other is Projectiles.Projectile)
            {
                Projectiles.Projectile projectile = (Projectiles.Projectile)other;
                otherMutanimal = projectile.Owner as Mutanimal;
            }

            // Scores are captured first so that only real changes get a score record below.
            int targetScore = targetMutanimal != null ? targetMutanimal.Player.Score : 0;
            int otherScore = otherMutanimal != null ? otherMutanimal.Player.Score : 0;

            if (targetMutanimal != null)
            {
                int targetIndex = targetMutanimal.Player.PlayerIndex;

                // A death with no direct killer goes to the last attacker while that slot is still
                // set.
                if (otherMutanimal == null && _lastHitBy[targetIndex] != null) 
                    otherMutanimal = _lastHitBy[targetIndex];

                // With nobody to credit, the victim loses a point unless it holds a super shield;
                // the score never drops below 0, but the -1 effect still shows at 0.
                if (otherMutanimal == null && !targetMutanimal.InventoryContains<SuperShieldPowerUp>())
                {
                    if(targetMutanimal.Player.Score > 0)
                        targetMutanimal.Player.Score -= 1;

                    Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, targetMutanimal, -1);
                }
            }

            if (otherMutanimal != null)
            {
                otherMutanimal.Player.Score += 1;

                Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, otherMutanimal, 1);
            }

            if (targetMutanimal != null && targetMutanimal.Player.Score != targetScore)
                Scene.Statistics.ScoreRecords.Add(new ScoreRecord(targetMutanimal.Player, targetMutanimal.Player.Score, DateTime.Now));

            if (otherMutanimal != null && otherMutanimal.Player.Score != otherScore)
                Scene.Statistics.ScoreRecords.Add(new ScoreRecord(otherMutanimal.Player, otherMutanimal.Player.Score, DateTime.Now));

            // Checked after the increment, so a kill taking the killer from 9 to 10 with a
            // WinningScore of 10 declares the win at once.
            if (otherMutanimal != null && otherMutanimal.Player.Score >= Scene.GameRules.Info.WinningScore)
            {
                Scene.SetWinningPlayer(otherMutanimal.Player);
            }
        }

        public void Destroyed(Actor target) { }

        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // A slot clears on the first Update after its timer reaches 0 or below: 16 ms left and
            // a 16.7 ms frame gives -0.7, and the next frame nulls the attacker.
            for (int i = 0; i < _lastHitByTimers.Length; i++)
            {
                if (_lastHitByTimers[i] > 0)
                    _lastHitByTimers[i] -= dt;
                else
                    _lastHitBy[i] = null;
            }
        }

        public void MorphBegin(Actor target) { }

        public void MorphEnd(Actor target)
        {
            Mutanimal mutanimal = target as Mutanimal;

            if (mutanimal != null)
            {
                // Each finished morph heals 15, capped at the 200 spawn health: 190 becomes 200.
                mutanimal.HealthPoints += 15;
                if (mutanimal.HealthPoints > 200)
                    mutanimal.HealthPoints = 200;
            }
        }
        #endregion
    }
}
