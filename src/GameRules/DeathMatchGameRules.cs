using System;

using Microsoft.Xna.Framework;

using Mutanimalz.GameObjects;
using Mutanimalz.Inventories;
using Mutanimalz.Inventories.PowerUps;
using Mutanimalz.Scenes;
using Mutanimalz.Statistics;

namespace Mutanimalz.GameRules
{
    /// <summary>
    /// Free-for-all deathmatch: fighters respawn with a super shield and 200 health, and the first
    /// player to reach the winning score in Info wins.
    /// </summary>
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
        /// Indexed by Player.PlayerIndex, so indices must stay below 5. Each slot remembers who
        /// last hit that fighter and for how long the credit stands.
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
            Scene.Statistics.ScoreRecords.Add(new ScoreRecord(player, player.Score, DateTime.Now));
        }

        public void Reset(Actor target) { }

        public void SpawnBegin(Actor target)
        {
            if (target is Mutanimal)
            {
                Mutanimal m = (Mutanimal)target;
                // Each spawn gets its own clone so the shield template is never consumed or shared
                // between fighters.
                m.Inventory.Add((Inventory)_superShieldPowerUp.Clone());
                m.HealthPoints = 200;
            }
        }

        public void SpawnEnd(Actor target) { }

        public float ReduceDamage(float amount, Actor target, Actor other)
        {
            return amount;
        }

        public void TakeDamage(float amount, Actor target, Actor other)
        {
            // Stunned or morphing fighters take no damage at all, and no hit credit is recorded
            // either.
            if (target is Mutanimal && !((Mutanimal)target).IsStunned && !((Mutanimal)target).Player.IsMorphing)
            {
                Mutanimal t = (Mutanimal)target;

                Mutanimal o = other as Mutanimal;

                int tScore = t != null ? t.Player.Score : 0;
                int oScore = o != null ? o.Player.Score : 0;

                // Projectile hits are credited to the fighter who fired them; projectiles without
                // a fighter owner give no credit.
                if (o == null && other is Projectiles.Projectile)
                {
                    Projectiles.Projectile p = (Projectiles.Projectile)other;
                    o = p.Owner as Mutanimal;
                }

                t.HealthPoints -= (int)amount;

                if (o != null)
                {
                    int tIndex = t.Player.PlayerIndex;
                    _lastHitBy[tIndex] = o;
                    // Credit lasts 2000 ms, counted down in Update.
                    _lastHitByTimers[tIndex] = 2000;
                }

                if (t.HealthPoints <= 0)
                {
                    t.Killed(o);
                }
            }
        }

        public void Killed(Actor target, Actor other)
        {
            Mutanimal o = other as Mutanimal;
            Mutanimal t = target as Mutanimal;

            if (o == null && other is Projectiles.Projectile)
            {
                Projectiles.Projectile p = (Projectiles.Projectile)other;
                o = p.Owner as Mutanimal;
            }

            int tScore = t != null ? t.Player.Score : 0;
            int oScore = o != null ? o.Player.Score : 0;

            if (t != null)
            {
                int tIndex = t.Player.PlayerIndex;

                // A death with no direct killer, such as a fall or a hazard, still scores for
                // whoever hit the fighter within the last 2000 ms.
                if (o == null && _lastHitBy[tIndex] != null) 
                    o = _lastHitBy[tIndex];

                // Only a death with no killer and no credited hitter costs a point. The score
                // never goes below 0, and a fighter still holding the spawn shield loses nothing.
                if (o == null && !t.InventoryContains<SuperShieldPowerUp>())
                {
                    if(t.Player.Score > 0)
                        t.Player.Score -= 1;

                    Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, t, -1);
                }
            }

            if (o != null)
            {
                o.Player.Score += 1;

                Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, o, 1);
            }

            // Score records are only added when a score actually changed, so unpenalised deaths
            // leave no entry.
            if (t != null && t.Player.Score != tScore)
                Scene.Statistics.ScoreRecords.Add(new ScoreRecord(t.Player, t.Player.Score, DateTime.Now));

            if (o != null && o.Player.Score != oScore)
                Scene.Statistics.ScoreRecords.Add(new ScoreRecord(o.Player, o.Player.Score, DateTime.Now));

            // The winner is declared once the killer reaches or passes the winning score, checked
            // on every kill.
            if (o != null && o.Player.Score >= Scene.GameRules.Info.WinningScore)
            {
                Scene.SetWinningPlayer(o.Player);
            }
        }

        public void Destroyed(Actor target) { }

        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            for (int i = 0; i < _lastHitByTimers.Length; i++)
            {
                // The slot is cleared on the first update after its timer has run out, so credit
                // can outlast 2000 ms by up to one frame.
                if (_lastHitByTimers[i] > 0)
                    _lastHitByTimers[i] -= dt;
                else
                    _lastHitBy[i] = null;
            }
        }

        public void MorphBegin(Actor target) { }

        public void MorphEnd(Actor target)
        {
            Mutanimal m = target as Mutanimal;

            if (m != null)
            {
                // Finishing a morph heals 15, capped at the spawn maximum of 200.
                m.HealthPoints += 15;
                if (m.HealthPoints > 200)
                    m.HealthPoints = 200;
            }
        }
        #endregion
    }
}
