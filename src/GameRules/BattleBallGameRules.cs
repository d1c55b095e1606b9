/*
 * Rules for a battle-ball match: one ball is placed at a random free spot, its holder scores, and
 * the first player to reach the winning score wins. Points come two ways: the holder earns the
 * damage they deal as points, and earns a fixed bonus for every full second of holding. Initialize
 * must run after Scene is set and before Update or TakeDamage, since those read BattleBall. Damage
 * and kills make the holder drop the ball, and a player who loses it receives a NoBattelBall
 * inventory item.
 */
using System;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;
using Mutanimalz.Inventories;
using Mutanimalz.Statistics;
using Mutanimalz.Projectiles;
using Bismuth.Framework.Mathematics;

namespace Mutanimalz.GameRules
{
    public class BattleBallGameRules
        : IGameRules
    {
        /// <summary>
        /// Points granted to the ball holder for each full second of holding.
        /// </summary>
        private int _tickBonus = 3;
        /// <summary>
        /// Milliseconds accumulated toward the next holding bonus.
        /// </summary>
        private float _ticks = 0f;
        /// <summary>
        /// The actor passed to the most recent MorphBegin call, compared against the result in
        /// MorphEnd.
        /// </summary>
        private Actor _prevTarget;
        public string Name { get { return Info.Name; } }
        public Scenes.BattleScene Scene { get; set; }
        public MutanimalzGame Game { get; set; }
        public bool IsTeamPlay { get { return false; } }
        public BattleBall BattleBall { get; set; }
        public GameRulesInfo Info { get; private set; }

        public BattleBallGameRules(MutanimalzGame game, GameRulesInfo info)
        {
            Game = game;
            Info = info;
        }

        public void LoadContent()
        {
        }

        public void Initialize()
        {
            // Create battle ball
            BattleBall = new BattleBall(Game);
            BattleBall.LoadContent();
            Scene.World.Add(BattleBall);

            // Get a random point
            bool positionBlocked = true;

            // Retries random positions inside 320 by 200 until the ball's body neither collides
            // through the collision manager nor overlaps any collision mask box; the loop only
            // ends when such a spot is found.
            while (positionBlocked)
            {
                BattleBall.Position = Randomizer.GetVector2(Vector2.Zero, new Vector2(320, 200));
                positionBlocked = Scene.World.CollisionManager.CheckCollision(BattleBall.Body);

                if (!positionBlocked)
                {
                    foreach (var mask in Scene.World.CollisionManager.CollisionMasks)
                    {
                        if ((mask.BoundingBox + mask.Position).Intersects(BattleBall.Body.BoundingBox + BattleBall.Body.Position))
                        {
                            positionBlocked = true;
                        }
                    }
                }
            }
        }

        public void EnterGame(Player player)
        {
            // Records the starting score so the statistics hold an entry for the player from the
            // moment they join.
            Scene.Statistics.ScoreRecords.Add(new ScoreRecord(player, player.Score, DateTime.Now));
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
            // Damage is ignored entirely while the target is stunned or its player is morphing.
            if (target is Mutanimal && !((Mutanimal)target).IsStunned && !((Mutanimal)target).Player.IsMorphing)
            {
                Mutanimal mutanimalTarget = (Mutanimal)target;
                Mutanimal otherMutanimal = other as Mutanimal;
                // Projectile damage is credited to the Mutanimal that owns the projectile.
                if (otherMutanimal == null && other is Projectile)
                {
                    Projectile projectile = (Projectile)other;
                    otherMutanimal = projectile.Owner as Mutanimal;
                }

                if (mutanimalTarget != null)
                {
                    mutanimalTarget.HealthPoints -= (int)amount;

                    // Battle ball score
                    if (otherMutanimal != null && BattleBall.Owner == otherMutanimal)
                    {
                        // The holder scores the damage amount truncated to an int, so a 35.7 hit
                        // gives 35 points.
                        int points = (int)amount;

                        otherMutanimal.Player.Score += points;
                        Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, otherMutanimal, points);
                        Scene.Statistics.ScoreRecords.Add(new ScoreRecord(otherMutanimal.Player, otherMutanimal.Player.Score, DateTime.Now));
                        CheckWinner(otherMutanimal.Player);
                    }

                    // Is killed
                    if (mutanimalTarget.HealthPoints <= 0)
                    {
                        mutanimalTarget.Killed(otherMutanimal);
                    }

                    // Ball drop
                    if (BattleBall.Owner == mutanimalTarget)
                    {
                        mutanimalTarget.Inventory.Add(new NoBattelBall(Scene.Game));
                        BattleBall.Drop();
                    }
                }
            }
        }

        public void Killed(Actor target, Actor other)
        {
            // Battle ball drop
            if (BattleBall.Owner == target)
            {
                BattleBall.Drop();
            }
        }

        public void Destroyed(Actor target)
        {
        }

        public void Update(GameTime gameTime)
        {
            _ticks += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (_ticks > 1000)
            {
                // Subtracting rather than resetting keeps the remainder, so 1016 ms gives one
                // bonus and carries 16 ms forward; at most one bonus is granted per Update call.
                _ticks -= 1000;

                var mutanimal = BattleBall.OwnerAsMutanimal;

                if (mutanimal != null)
                {
                    mutanimal.Player.Score += _tickBonus;
                    Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, mutanimal, _tickBonus);
                    Scene.Statistics.ScoreRecords.Add(new ScoreRecord(mutanimal.Player, mutanimal.Player.Score, DateTime.Now));
                    CheckWinner(mutanimal.Player);
                }
            }
        }

        public void MorphBegin(Actor target)
        {
            _prevTarget = target;
        }

        public void MorphEnd(Actor target)
        {
            Mutanimal mutanimal = target as Mutanimal;

            if (mutanimal != null)
            {
                mutanimal.Inventory.Add(new NoBattelBall(Scene.Game));

                // Health is reset to 200 only when the morph produced a different actor and that
                // actor is not an Ump.
                if (_prevTarget != target && !(mutanimal is Ump))
                {
                    mutanimal.HealthPoints = 200;
                }
            }
        }

        public void GameStart()
        {
        }

        public void CheckWinner(Player player)
        {
            // The comparison uses >=, so reaching the winning score exactly is enough to win.
            if (player.Score >= Scene.GameRules.Info.WinningScore)
            {
                Scene.SetWinningPlayer(player);
            }
        }
    }
}
