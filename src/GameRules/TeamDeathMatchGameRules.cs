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
    /// <summary>
    /// Team deathmatch: kills of opponents score +1, team kills and unattributed deaths cost -1,
    /// and a hitter remembered for 2000 ms gets credit for a kill they did not land.
    /// </summary>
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
                Mutanimal t = (Mutanimal)target;
                // Each spawn gets its own clone of the shield power-up; its presence later spares
                // the victim the unattributed-death penalty.
                t.Inventory.Add((SuperShieldPowerUp)_superShieldPowerUp.Clone());
                t.HealthPoints = 200;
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
        /// Indexed by PlayerIndex, so indices must stay below 5.
        /// </summary>
        private Mutanimal[] _lastHitBy = new Mutanimal[5];
        private float[] _lastHitByTimers = new float[5];

        #region TakeDamage
        public void TakeDamage(float amount, Actor target, Actor other)
        {
            // Stunned or morphing Mutanimals take no damage at all under these rules.
            if (target is Mutanimal && !((Mutanimal)target).IsStunned && !((Mutanimal)target).Player.IsMorphing)
            {
                Mutanimal t = (Mutanimal)target;
                Mutanimal o = other as Mutanimal;

                int targetScore = t != null ? t.Player.Score : 0;
                int otherScore = o != null ? o.Player.Score : 0;

                // A projectile hit is credited to the Mutanimal that owns the projectile.
                if (o == null)
                    if (other is Projectile)
                    {
                        Projectile p = (Projectile)other;
                        o = p.Owner as Mutanimal;
                    }

                t.HealthPoints -= (int)amount;

                if (o != null)
                {
                    var i = t.Player.PlayerIndex;
                    _lastHitBy[i] = o;
                    // Opens a 2000 ms window in which this attacker gets the kill if the victim
                    // dies from an unattributed cause.
                    _lastHitByTimers[i] = 2000;
                }

                if (t.HealthPoints <= 0)
                    t.Killed(o);
            }
        }
        #endregion

        #region Killed
        public void Killed(Actor target, Actor other)
        {
            Mutanimal k = other as Mutanimal;
            Mutanimal v = target as Mutanimal;

            if (k == null)
                if (other is Projectile)
                {
                    Projectile p = (Projectile)other;
                    k = p.Owner as Mutanimal;
                }
            int victimPrevScore = v != null ? v.Player.Score : 0;
            int killerPrevScore = k != null ? k.Player.Score : 0;

            if (v != null)
            {
                var index = v.Player.PlayerIndex;

                // A victim with no direct killer is credited to the last attacker still within the
                // 2000 ms window.
                if (k == null)
                    if (_lastHitBy[index] != null)
                        k = _lastHitBy[index];

                // A death with no attacker at all costs one point, unless the victim still carries
                // the spawn shield.
                if (k == null)
                    if (!v.InventoryContains<SuperShieldPowerUp>())
                    {
                        // Penalties are applied only above zero, so scores never go below zero
                        // through this path.
                        if (v.Player.Score > 0)
                            TeamScore(v, -1);

                        Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, v, -1);
                    }

                if (k != null)
                {
                    if (v.Team != k.Team)
                    {
                        TeamScore(k, 1);
                        Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, k, 1);
                    }
                    else
                    {
                        if (k.Player.Score > 0)
                            TeamScore(k, -1);

                        Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, k, -1);
                    }
                }
            }

            //record the changed scores
            if (v != null && v.Player.Score != victimPrevScore)
                Scene.Statistics.ScoreRecords.Add(new ScoreRecord(v.Player, v.Player.Score, DateTime.Now));
            // A score record is written only when the score actually changed.
            if (k != null && k.Player.Score != killerPrevScore)
                Scene.Statistics.ScoreRecords.Add(new ScoreRecord(k.Player, k.Player.Score, DateTime.Now));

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
                // Once a winner is set, scoring stops.
                if (Scene.WinnerPlayerIndex == 0)
                {
                    otherMutanimal.Player.Score += score;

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

        /// <summary>
        /// Slots whose timer has run out lose their attacker, so old hits give no credit.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            for (int i = 0; i < _lastHitByTimers.Length; i++)
            {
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
            Mutanimal m = target as Mutanimal;

            if (m != null)
            {
                // Finishing a morph heals 15 points, capped at the 200 given at spawn.
                m.HealthPoints += 15;
                if (m.HealthPoints > 200)
                    m.HealthPoints = 200;
            }
        }
        #endregion
    }
}
