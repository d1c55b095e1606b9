/*
 * Implements team deathmatch scoring. Players spawn with 200 health and their own super shield
 * power-up. TakeDamage subtracts damage, remembers the attacking Mutanimal per player index for
 * two seconds (a projectile counts as its owner), and tells the target it was killed once health
 * reaches zero. Killed gives a team point for an enemy kill and a penalty for a team kill,
 * crediting the killer or else the last recent attacker. A death with no one to credit costs the
 * victim a point unless it holds the shield. Changed scores are logged, and the first team panel
 * to reach the winning score ends the match.
 */
using System;
using Mutanimalz.GameObjects;
using Mutanimalz.Scenes;
using Mutanimalz.Inventories;
using Mutanimalz.Inventories.PowerUps;
using Microsoft.Xna.Framework;
using Mutanimalz.Projectiles;
using Mutanimalz.Statistics;

namespace Mutanimalz.GameRules
{
    public class TeamDeathMatchGameRules : IGameRules
    {
        #region Properties

        public string Name
        {
            get { return Info.Name; }
        }

        public BattleScene Scene { get; set; }
        public MutanimalzGame Game { get; set; }
        public bool IsTeamPlay { get { return true; } }
        public GameRulesInfo Info { get; private set; }

        #endregion

        public TeamDeathMatchGameRules(MutanimalzGame game, GameRulesInfo info)
        {
            Game = game;
            Info = info;
        }

        public void LoadContent()
        {
            _superShieldPowerUp = new SuperShieldPowerUp(Game);
            _superShieldPowerUp.LoadContent();
        }

        public void Initialize() { }

        public void GameStart() { }

        #region EnterGame
        public void EnterGame(Player player)
        {
            // Logs the score each player enters with, giving the statistics a starting entry.
            Scene.Statistics.ScoreRecords.Add(new ScoreRecord(player, player.Score, DateTime.Now));
        }
        #endregion

        public void Reset(Actor target)
        { }

        #region SpawnBegin
        public void SpawnBegin(Actor target)
        {
            if (target is Mutanimal)
            {
                Mutanimal mutanimal = (Mutanimal)target;
                // Each spawn gets its own clone of the template, which LoadContent must already
                // have created.
                mutanimal.Inventory.Add((SuperShieldPowerUp)_superShieldPowerUp.Clone());
                // Spawn health of 200, which MorphEnd also uses as its cap.
                mutanimal.HealthPoints = 200;
            }
        }
        #endregion

        public void SpawnEnd(Actor target)
        { }

        public float ReduceDamage(float amount, Actor target, Actor other)
        {
            return amount;
        }

        /// <summary>
        /// Both arrays are indexed by PlayerIndex and hold five slots, so indices must be 0 to 4.
        /// </summary>
        private Mutanimal[] _lastHitBy = new Mutanimal[5];
        private float[] _lastHitByTimers = new float[5];

        #region TakeDamage
        public void TakeDamage(float amount, Actor target, Actor other)
        {
            // Non-Mutanimal targets, stunned Mutanimals and Mutanimals whose player is morphing
            // take no damage here.
            if (target is Mutanimal && !((Mutanimal)target).IsStunned && !((Mutanimal)target).Player.IsMorphing)
            {
                Mutanimal targetMutanimal = (Mutanimal)target;
                Mutanimal otherMutanimal = other as Mutanimal;

                // Projectile damage is credited to the projectile's owner when the owner is a
                // Mutanimal.
                if (otherMutanimal == null)
                    if (other is Projectile)
                    {
                        Projectile projectile = (Projectile)other;
                        otherMutanimal = projectile.Owner as Mutanimal;
                    }

                targetMutanimal.HealthPoints -= (int)amount;

                if (otherMutanimal != null)
                {
                    var targetIndex = targetMutanimal.Player.PlayerIndex;
                    _lastHitBy[targetIndex] = otherMutanimal;
                    // The attacker stays credited for 2000 ms, counted down in Update.
                    _lastHitByTimers[targetIndex] = 2000;
                }

                if (targetMutanimal.HealthPoints <= 0)
                    targetMutanimal.Killed(otherMutanimal);
            }
        }
        #endregion

        #region Killed
        public void Killed(Actor target, Actor other)
        {
            Mutanimal killer = other as Mutanimal;
            Mutanimal victim = target as Mutanimal;

            if (killer == null)
                if (other is Projectile)
                {
                    Projectile projectile = (Projectile)other;
                    killer = projectile.Owner as Mutanimal;
                }
            // Scores are captured before any change, so only players whose score actually moved
            // get a new record below.
            int victimPrevScore = victim != null ? victim.Player.Score : 0;
            int killerPrevScore = killer != null ? killer.Player.Score : 0;

            if (victim != null)
            {
                var index = victim.Player.PlayerIndex;

                // With no direct killer, the last attacker whose two-second window is still open
                // is credited with the kill.
                if (killer == null)
                    if (_lastHitBy[index] != null)
                        killer = _lastHitBy[index];

                // When no one can be credited and the victim lacks the shield, the victim loses a
                // point only if its score is above zero. The -1 points effect is shown either way.
                if (killer == null)
                    if (!victim.InventoryContains<SuperShieldPowerUp>())
                    {
                        if (victim.Player.Score > 0)
                            TeamScore(victim, -1);

                        Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, victim, -1);
                    }

                if (killer != null)
                {
                    // Killing an enemy scores +1 for the killer. Killing a teammate costs the
                    // killer a point, but only if its score is above zero.
                    if (victim.Team != killer.Team)
                    {
                        TeamScore(killer, 1);
                        Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, killer, 1);
                    }
                    else
                    {
                        if (killer.Player.Score > 0)
                            TeamScore(killer, -1);

                        Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, killer, -1);
                    }
                }
            }

            //record the changed scores
            if (victim != null && victim.Player.Score != victimPrevScore)
                Scene.Statistics.ScoreRecords.Add(new ScoreRecord(victim.Player, victim.Player.Score, DateTime.Now));
            if (killer != null && killer.Player.Score != killerPrevScore)
                Scene.Statistics.ScoreRecords.Add(new ScoreRecord(killer.Player, killer.Player.Score, DateTime.Now));

            //	end of game check
            if (Scene.TeamAPanel.Score >= Scene.GameRules.Info.WinningScore)
                Scene.SetWinningTeam(Team.A);
            else if (Scene.TeamBPanel.Score >= Scene.GameRules.Info.WinningScore)
                Scene.SetWinningTeam(Team.B);
        }

        private void TeamScore(Mutanimal otherMutanimal, int score)
        {
            if (otherMutanimal != null)
            {
                // Scores change only while WinnerPlayerIndex is 0, so a decided match stops
                // scoring.
                if (Scene.WinnerPlayerIndex == 0)
                {
                    otherMutanimal.Player.Score += score;

                    // A Mutanimal on neither team A nor team B changes only its player's own
                    // score.
                    if (otherMutanimal.Team == Team.A)
                        Scene.TeamAPanel.Score += score;
                    else if (otherMutanimal.Team == Team.B)
                        Scene.TeamBPanel.Score += score;
                }
            }
        }

        #endregion

        public void Destroyed(Actor target)
        { }

        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            for (int i = 0; i < _lastHitByTimers.Length; i++)
            {
                // Timers count down each frame. Once a timer is at or below zero its attacker
                // entry is cleared, so a death more than about two seconds after the last hit
                // credits no attacker.
                if (_lastHitByTimers[i] > 0)
                    _lastHitByTimers[i] -= dt;
                else 
                    _lastHitBy[i] = null;
            }
        }

        #region Inventory

        private SuperShieldPowerUp _superShieldPowerUp;
        #endregion

        public void MorphBegin(Actor target)
        { }

        #region MorphEnd
        public void MorphEnd(Actor target)
        {
            Mutanimal mutanimal = target as Mutanimal;

            if (mutanimal != null)
            {
                mutanimal.HealthPoints += 15;
                // Finishing a morph heals 15, capped at 200; e.g. 190 becomes 200.
                if (mutanimal.HealthPoints > 200)
                    mutanimal.HealthPoints = 200;
            }
        }
        #endregion
    }
}
