/*
 * Domination rules in which players score by holding markers and by dealing damage while they hold
 * them. Initialize caches the scene's DominationMarker actors. Each Update gives a marker to the
 * last non-Ump Mutanimal overlapping its trigger zone, and adds one point per 3000 ms of holding.
 * TakeDamage awards damage multiplied by the number of markers the attacker's player owns, applies
 * the damage and records scores. Every score gain is passed to CheckWinner. Health is set to 200
 * on Reset, on SpawnBegin and on morphing into a different actor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mutanimalz.Scenes;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;
using Bismuth.Framework.Physics;
using Mutanimalz.Inventories;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Mathematics;
using Mutanimalz.Projectiles;
using Mutanimalz.Statistics;
using Mutanimalz.Inventories.PowerUps;

namespace Mutanimalz.GameRules
{
    public class DominationGameRules : IGameRules
    {
        /// <summary>
        /// Filled by Initialize; Update skips all marker logic while this is still null.
        /// </summary>
        private List<DominationMarker> _dominationMarkers;
        /// <summary>
        /// Millisecond accumulators indexed by PlayerIndex - 1, so PlayerIndex 1–4. Each held
        /// marker adds the frame time, so a player with two markers scores every 1.5 s instead of
        /// every 3 s.
        /// </summary>
        private float[] counters = new float[4];
        /// <summary>
        /// Actor from the latest MorphBegin, compared in MorphEnd.
        /// </summary>
        private Actor _prevTarget;

        public DominationGameRules(MutanimalzGame game, GameRulesInfo info)
        {
            Game = game;
            Info = info;
        }

        public string Name { get { return Info.Name; } }
        public BattleScene Scene { get; set; }
        public MutanimalzGame Game { get; set; }
        public bool IsTeamPlay { get { return false; } }
        public GameRulesInfo Info { get; private set; }

        public void LoadContent()
        {
        }

        public void Initialize()
        {
            // Markers are collected once, so Scene and its world must be ready before this call.
            // Markers added later are never scored.
            _dominationMarkers = Scene.World.Actors
                .OfType<DominationMarker>()
                .ToList();
        }

        public void EnterGame(Player player)
        {
            // Must do this to add avatars to score records.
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
            // Stunned targets and players who are morphing take no damage, and hits on them earn
            // no points.
            if (target is Mutanimal && !((Mutanimal)target).IsStunned && !((Mutanimal)target).Player.IsMorphing)
            {
                Mutanimal mutanimal = (Mutanimal)target;

                Mutanimal otherMutanimal = other as Mutanimal;
                // Projectile damage is credited to the projectile's owner.
                if (otherMutanimal == null && other is Projectile)
                {
                    Projectile projectile = (Projectile)other;
                    otherMutanimal = projectile.Owner as Mutanimal;
                }

                if (otherMutanimal != null && Scene.WinnerPlayerIndex == 0) // Only if the round hasn't been won yet.
                {
                    int multiplier = 0;

                    // Counts markers held by the attacker's player; the cast is safe because
                    // Update only assigns Mutanimals as owners.
                    for (int i = 0; i < _dominationMarkers.Count; i++)
                    {
                        DominationMarker marker = _dominationMarkers[i];

                        if (marker.Owner != null && ((Mutanimal)marker.Owner).Player == otherMutanimal.Player)
                        {
                            multiplier++;
                        }
                    }

                    // amount is truncated before multiplying: 12.7 damage with 2 markers gives 24
                    // points. With no markers the attacker gets 0 points.
                    int points = (int)amount * multiplier;

                    otherMutanimal.Player.Score += points;
                    Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, otherMutanimal, points);
                }

                // Damage always applies, even after the round has been won; only the scoring and
                // particles are gated.
                mutanimal.HealthPoints -= (int)amount;

                if (Scene.WinnerPlayerIndex == 0) // Only if the round hasn't been won yet.
                {
                    Scene.SpawnPoints(mutanimal.DamagePointsParticleEffect, mutanimal, (int)amount);
                }

                if (mutanimal.HealthPoints <= 0)
                {
                    // otherMutanimal may be null here when the damage came from something that is
                    // not a Mutanimal or an owned projectile.
                    mutanimal.Killed(otherMutanimal);
                }

                if (otherMutanimal != null)
                {
                    // A record is added after every credited hit, even when the score did not
                    // change.
                    Scene.Statistics.ScoreRecords.Add(new ScoreRecord(otherMutanimal.Player, otherMutanimal.Player.Score, System.DateTime.Now));
                }

                if (otherMutanimal != null)
                {
                    CheckWinner(otherMutanimal.Player);
                }
            }
        }

        public void Killed(Actor target, Actor other)
        {
        }

        public void Destroyed(Actor target)
        {
        }

        public void Update(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (_dominationMarkers != null)
            {
                foreach (DominationMarker marker in _dominationMarkers)
                {
                    BoundingBox2D triggerZone = marker.TriggerZone + marker.Position;

                    foreach (Actor actor in Scene.World.Actors)
                    {
                        Mutanimal mutanimal = actor as Mutanimal;

                        // Umps cannot capture markers.
                        if (mutanimal != null && !(mutanimal is Ump))
                        {
                            BoundingBox2D mutanimalBox = mutanimal.Body.BoundingBox + mutanimal.Body.Position;

                            if (triggerZone.Intersects(mutanimalBox))
                            {
                                // Later actors in World.Actors overwrite earlier ones, so the last
                                // overlapping actor owns the marker. Ownership stays after the
                                // actor leaves the zone.
                                marker.Owner = mutanimal;
                                marker.Player = mutanimal.Player;
                            }
                        }
                    }

                    if (marker.Owner != null)
                    {
                        int playerIndex = marker.Player.PlayerIndex - 1;

                        counters[playerIndex] += elapsedTime;

                        // Subtracting rather than zeroing keeps the overflow: 3016 ms becomes 16.
                        if (counters[playerIndex] > 3000)
                        {
                            counters[playerIndex] -= 3000;

                            Player player = ((Mutanimal)marker.Owner).Player;

                            player.Score += 1;
                            Scene.Statistics.ScoreRecords.Add(new ScoreRecord(player, player.Score, System.DateTime.Now));

                            CheckWinner(player);
                        }
                    }
                }
            }
        }

        public void CheckWinner(Player player)
        {
            // Reaching WinningScore exactly is enough to win.
            if (player.Score >= Scene.GameRules.Info.WinningScore)
            {
                Scene.SetWinningPlayer(player);
            }
        }

        public void MorphBegin(Actor target)
        {
            _prevTarget = target;
        }

        public void MorphEnd(Actor target)
        {
            Mutanimal mutanimal = target as Mutanimal;
            
            // Health resets only when the morph produced a different actor, and never for an Ump.
            if (_prevTarget != target && mutanimal != null && !(mutanimal is Ump))
            {
                mutanimal.HealthPoints = 200;
            }
        }

        public void GameStart()
        {
        }
    }
}
