/*
 * Runs a team mode in which teams score by holding capture markers. Initialize collects the
 * world's DominationMarker actors. Each frame, Update gives a marker to any non-Ump Mutanimal
 * touching its trigger zone and adds one point to the holding team's panel per 3000 ms held.
 * TakeDamage adds bonus points to each hit, scaled by the number of markers the attacker's team
 * holds. Both paths call CheckWinner, which compares the panel scores with the winning score.
 * Mutanimals get 200 health on Reset, SpawnBegin and MorphEnd when a morph yields a different
 * actor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;

using Mutanimalz.GameObjects;
using Bismuth.Framework.Mathematics;
using Mutanimalz.Projectiles;
using Mutanimalz.Statistics;
using Mutanimalz.Scenes;

namespace Mutanimalz.GameRules
{
    public class TeamDominationGameRules : IGameRules
    {
        public string Name { get { return Info.Name; } }
        public BattleScene Scene { get; set; }
        public MutanimalzGame Game { get; set; }
        public bool IsTeamPlay { get { return true; } }
        public GameRulesInfo Info { get; private set; }

        private List<DominationMarker> _dominationMarkers;

        public TeamDominationGameRules(MutanimalzGame game, GameRulesInfo info)
        {
            this.Game = game;
            this.Info = info;
        }

        public void LoadContent()
        {
            
        }

        public void Initialize()
        {
            // TakeDamage iterates this list, so Initialize has to run after Scene and its world
            // actors are set and before any damage is dealt; Update skips marker work while the
            // list is still null.
            _dominationMarkers = Scene.World.Actors.OfType<DominationMarker>().ToList();
        }

        public void EnterGame(Player player)
        {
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
            // Hits on a stunned Mutanimal, or on one whose player is morphing, are ignored
            // entirely: no health loss, points or score record.
            if (target is Mutanimal && !((Mutanimal)target).IsStunned && !((Mutanimal)target).Player.IsMorphing)
            {
                Mutanimal mTarget = (Mutanimal)target;
                Mutanimal mOther = other as Mutanimal;
                // A projectile hit is credited to the projectile's owner when that owner is a
                // Mutanimal; otherwise mOther stays null and the hit still does damage but gives
                // no bonus or record.
                if (mOther == null && other is Projectile)
                {
                    Projectile p = (Projectile)other;
                    mOther = p.Owner as Mutanimal;
                }

                if (mOther != null)
                {
                    if (Scene.WinnerPlayerIndex == 0)
                    {
                        int markerCount = 0;
                        for (int i = 0; i < _dominationMarkers.Count; i++)
                        {
                            DominationMarker marker = _dominationMarkers[i];
                            if (marker.Owner != null && marker.Team == mOther.Team)
                            {
                                markerCount += 1;
                            }
                        }

                        // The cast binds to amount before the multiply, so a 12.7 hit while the
                        // attacker's team holds 2 markers gives 12 * 2 = 24 points. With no held
                        // markers the bonus is 0 but is still added and spawned.
                        int extraPoints = (int)amount * markerCount;
                        mOther.Player.Score += extraPoints;

                        if (mOther.Team == Team.A)
                        {
                            Scene.TeamAPanel.Score += extraPoints;
                        }
                        if (mOther.Team == Team.B)
                        {
                            Scene.TeamBPanel.Score += extraPoints;
                        }

                        Scene.SpawnPoints(Scene.ParticleEffects.WinPointsParticleEffect, mOther, extraPoints);
                    }
                }

                // Health drops by the truncated amount, so a hit below 1 leaves health unchanged.
                mTarget.HealthPoints -= (int)amount;

                if (Scene.WinnerPlayerIndex == 0)
                {
                    Scene.SpawnPoints(mTarget.DamagePointsParticleEffect, mTarget, (int)amount);
                }

                if (mTarget.HealthPoints <= 0)
                {
                    mTarget.Killed(mOther);
                }


                if (mOther != null)
                {
                    Scene.Statistics.ScoreRecords.Add(new ScoreRecord(mOther.Player, mOther.Player.Score, DateTime.Now));
                }

                // Runs after every accepted hit, because the bonus points above can push a team
                // panel past the winning score.
                CheckWinner();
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
            float deltaTimeMs = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (_dominationMarkers != null)
            {
                foreach (DominationMarker marker in _dominationMarkers)
                {
                    BoundingBox2D triggerZone = marker.TriggerZone + marker.Position;

                    foreach (Actor actor in Scene.World.Actors)
                    {
                        Mutanimal mutanimal = actor as Mutanimal;
                        if (mutanimal != null)
                        {
                            if (!(mutanimal is Ump))
                            {
                                BoundingBox2D mutanimalBox = mutanimal.Body.BoundingBox + mutanimal.Body.Position;

                                if (triggerZone.Intersects(mutanimalBox))
                                {
                                    // Every actor is tested each frame, so when several Mutanimals
                                    // overlap one zone the last in Actors order takes the marker.
                                    // A marker keeps its owner and team after everyone leaves.
                                    marker.Owner = mutanimal;
                                    marker.Team = mutanimal.Player.Team;
                                }
                            } 
                        }
                    }

                    if (marker.Team == Team.A)
                    {
                        // counterA and counterB are shared by all markers, so each held marker
                        // adds the frame time again: two A markers turn a 16 ms frame into 32 ms,
                        // and points come twice as fast. Subtracting 3000 instead of zeroing
                        // carries the excess into the next interval.
                        counterA += deltaTimeMs;
                        if (counterA > 3000)
                        {
                            counterA -= 3000;
                            Scene.TeamAPanel.Score += 1;

                            CheckWinner();
                        }
                    }
                    else if (marker.Team == Team.B)
                    {
                        counterB += deltaTimeMs;
                        if (counterB > 3000)
                        {
                            counterB -= 3000;
                            Scene.TeamBPanel.Score += 1;

                            CheckWinner();
                        }
                    }
                }
            }
        }

        private void CheckWinner()
        {
            // Team A is tested first, so Team A wins if both panels reach the threshold at once.
            // The threshold is read through Scene.GameRules, not through this instance's Info.
            if (Scene.TeamAPanel.Score >= Scene.GameRules.Info.WinningScore)
            {
                Scene.SetWinningTeam(Team.A);
            }
            else if (Scene.TeamBPanel.Score >= Scene.GameRules.Info.WinningScore)
            {
                Scene.SetWinningTeam(Team.B);
            }
        }

        private Actor _prevTarget;

        public void MorphBegin(Actor target)
        {
            // Only one pending morph is remembered. MorphEnd resets health only when it receives a
            // different actor from the one stored here.
            _prevTarget = target;
        }

        public void MorphEnd(Actor target)
        {
            Mutanimal mutanimal = target as Mutanimal;

            if (_prevTarget != target && mutanimal != null && !(mutanimal is Ump))
            {
                mutanimal.HealthPoints = 200;
            }
        }
        float counterA;
        float counterB;

        public void GameStart()
        {
        }
    }
}
