/*
 * Plays the game modes in real battles through BattleRunner and checks how kills, deaths without a
 * killer, morphs, held markers and the ball change scores, health, speed and the winner. Join
 * seats players and, in team modes, holds a direction so each seat lands on its side. Damage goes
 * through TakeDamage with an attacking creature, as attacks deal it. Tests that play a battle to
 * its end take a snapshot of the replay folder first. DeleteReplays then removes only what the
 * battle recorded.
 */
using System;
using System.IO;
using System.Linq;
using Bismuth.Framework.Input;
using Microsoft.Xna.Framework;
using Mutanimalz.GameObjects;
using Mutanimalz.GameRules;
using Mutanimalz.Scenes;
using Mutanimalz.Inventories;
using Mutanimalz.Inventories.PowerUps;
using Mutanimalz.Statistics;
using Xunit;

namespace Mutanimalz.Tests
{
    /// <summary>
    /// The game modes in real battles: seat 0 joins first (team A, red, in team modes), seat 1
    /// second (team B, blue); damage is dealt the way attacks deal it.
    /// </summary>
    public class ModeTests
    {
        /// <summary>
        /// The folder beside the game's assembly, not the working directory.
        /// </summary>
        internal static readonly string ReplayFolder = Path.Combine(Path.GetDirectoryName(typeof(MutanimalzGame).Assembly.Location), "Replays");

        /// <summary>
        /// The replays beside the assembly, where the recorder writes; null without the folder.
        /// </summary>
        internal static string[] ReplayFiles()
        {
            // Null records that the folder did not exist before the test.
            return Directory.Exists(ReplayFolder) ? Directory.GetFiles(ReplayFolder) : null;
        }

        /// <summary>
        /// With a null snapshot the whole folder was created by the test, so it is removed
        /// recursively. Otherwise only the files missing from the snapshot are deleted, compared by
        /// the full paths that GetFiles returns.
        /// </summary>
        internal static void DeleteReplays(string[] before)
        {
            if (before == null)
            {
                Directory.Delete(ReplayFolder, true);
                return;
            }

            foreach (string file in Directory.GetFiles(ReplayFolder).Except(before))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// In modes without teams one join is enough.
        /// </summary>
        internal static Player Join(BattleRunner battle, int seat)
        {
            if (!battle.Battle.GameRules.IsTeamPlay)
            {
                return battle.Join(seat);
            }

            // The first press joins and asks for a team; the second spawns with the side held.
            battle.Runner.Press(battle.Seats[seat].ActionA);
            // Seat 0 holds Left and seat 1 holds Right, which puts them on teams A and B as the
            // class summary states.
            ActionInput side = seat == 0 ? battle.Seats[seat].Left : battle.Seats[seat].Right;
            // The side is held through the spawning press and released afterwards, so the new
            // creature does not keep walking.
            side.UpdateNetworkState(true);
            Player player = battle.Join(seat);
            side.UpdateNetworkState(false);
            return player;
        }

        /// <summary>
        /// The winning score equals the killer's expected score, so this single kill must also end
        /// the match.
        /// </summary>
        [Theory]
        [InlineData("Classic", 250, 250, 0)]
        [InlineData("Team Classic", 250, 250, 0)]
        [InlineData("Deathmatch", 1, 1, 0)]
        [InlineData("Team Deathmatch", 1, 1, 0)]
        [InlineData("Survival", 1, 1, 0)]
        public void AKillScoresByTheModesRuleAndWins(string rules, int winningScore, int killerScore, int victimScore)
        {
            using (BattleRunner battle = new BattleRunner(rules, "Jungle"))
            {
                BattleScene scene = battle.Battle;
                scene.GameRules.Info.WinningScore = winningScore;
                Player victim = Join(battle, 0);
                Player killer = Join(battle, 1);
                // The spawn shield would spare the victim's life in Survival.
                victim.CurrentMutanimal.Inventory.RemoveAll(item => item is SuperShieldPowerUp);

                victim.CurrentMutanimal.TakeDamage(200, killer.CurrentMutanimal);

                Assert.True(victim.IsKilled);
                Assert.Equal(new[] { victimScore, killerScore }, new[] { victim.Score, killer.Score });
                if (scene.GameRules.IsTeamPlay)
                {
                    // The killer is seat 1, so team B's panel takes the points. In team play the
                    // winner is checked as index 1 rather than as the killer's player index.
                    Assert.Equal(new[] { 0, killerScore }, new[] { scene.TeamAPanel.Score, scene.TeamBPanel.Score });
                    Assert.Equal(1, scene.WinnerPlayerIndex);
                }
                else
                {
                    Assert.Equal(killer.PlayerIndex, scene.WinnerPlayerIndex);
                }
            }
        }

        /// <summary>
        /// Worked cases: in Classic a score of 100 drops to 50 when the victim is creature 1 and
        /// stays 100 as creature 0. In Deathmatch a score of 1 drops to 0, unless a recent hit
        /// hands the point to the hitter.
        /// </summary>
        [Theory]
        [InlineData("Classic", 1, false, 100, 50, 0)]
        [InlineData("Classic", 0, false, 100, 100, 0)]
        [InlineData("Deathmatch", 1, false, 1, 0, 0)]
        [InlineData("Deathmatch", 1, true, 1, 1, 1)]
        public void ADeathWithoutAKillerCostsByTheModesRule(string rules, int creature, bool hitFirst, int score, int victimScore, int hitterScore)
        {
            using (BattleRunner battle = new BattleRunner(rules, "Jungle"))
            {
                Player victim = Join(battle, 0);
                Player hitter = Join(battle, 1);
                victim.CurrentMutanimal.Inventory.RemoveAll(item => item is SuperShieldPowerUp);
                victim.MorphTo(creature);
                // 900 frames is 15 s at the runner's one update of 1/60 s a frame.
                battle.RunUntil(() => !victim.IsMorphing, 900);
                // The score is set after the morph, so only the death changes it.
                victim.Score = score;

                // A hit within the last 2 s takes the credit in Deathmatch.
                if (hitFirst)
                {
                    victim.CurrentMutanimal.TakeDamage(10, hitter.CurrentMutanimal);
                }

                // A null killer makes this a death without a kill.
                victim.CurrentMutanimal.Killed(null);

                Assert.Equal(new[] { victimScore, hitterScore }, new[] { victim.Score, hitter.Score });
            }
        }

        /// <summary>
        /// From 100 HP, a finished morph into creature 1 leaves 200 in Classic, 115 in Deathmatch
        /// and 100 in Survival.
        /// </summary>
        [Theory]
        [InlineData("Classic", 200)]
        [InlineData("Deathmatch", 115)]
        [InlineData("Survival", 100)]
        public void AFinishedMorphIntoAnotherCreatureHealsByTheModesRule(string rules, int health)
        {
            using (BattleRunner battle = new BattleRunner(rules, "Jungle"))
            {
                Player player = Join(battle, 0);
                player.CurrentMutanimal.HealthPoints = 100;

                player.MorphTo(1);
                battle.RunUntil(() => !player.IsMorphing, 900);

                Assert.Equal(health, player.CurrentMutanimal.HealthPoints);
            }
        }

        [Theory]
        [InlineData("Domination")]
        [InlineData("Team Domination")]
        public void AHeldMarkerMultipliesDamageAndScoresEveryThreeSeconds(string rules)
        {
            using (BattleRunner battle = new BattleRunner(rules, "Wasteland"))
            {
                BattleScene scene = battle.Battle;
                // The worm and the meteors would kill by chance.
                scene.World.Actors.Where(a => a is ActiveObjects.Worm || a is ProjectileFactory).ToList().ForEach(scene.World.Remove);
                // With 21 to win, the 20 points from damage plus one point from holding end the
                // match.
                scene.GameRules.Info.WinningScore = 21;
                Player victim = Join(battle, 0);
                Player holder = Join(battle, 1);
                Func<int> score = () => scene.GameRules.IsTeamPlay ? scene.TeamBPanel.Score : holder.Score;
                // Ump takes no marker.
                holder.MorphTo(1);
                battle.RunUntil(() => !holder.IsMorphing, 900);
                // The rightmost marker, so the choice does not depend on the order of the actors.
                DominationMarker marker = scene.World.Actors.OfType<DominationMarker>().OrderBy(m => m.Position.X).Last();
                // Placed 16 px above the marker so the creature can take it.
                holder.CurrentMutanimal.Position = marker.Position - new Vector2(0, 16);
                battle.RunUntil(() => marker.Owner == holder.CurrentMutanimal, 900);

                victim.CurrentMutanimal.TakeDamage(20, holder.CurrentMutanimal);
                Assert.Equal(20, score());

                // The wait ends when a player index above 0 is named winner, which only the holder
                // in seat 1 can be here.
                battle.RunUntil(() => scene.WinnerPlayerIndex > 0, 900);
                Assert.Equal(21, score());
            }
        }

        [Fact]
        public void TheBallCarrierRunsSlowerAndScoresItsDamageAndThreeASecondUntilHit()
        {
            using (BattleRunner battle = new BattleRunner("Battle Ball", "Jungle"))
            {
                BattleScene scene = battle.Battle;
                Player victim = Join(battle, 0);
                Player carrier = Join(battle, 1);
                // Ump takes no ball; a finished morph keeps the ball off for 2 s.
                carrier.MorphTo(1);
                battle.RunUntil(() => !carrier.IsMorphing, 900);
                BattleBall ball = ((BattleBallGameRules)scene.GameRules).BattleBall;
                battle.RunUntil(() =>
                {
                    // The ball is moved onto the carrier every frame, because it may not be taken
                    // at once after the morph.
                    ball.Position = carrier.CurrentMutanimal.Position;
                    return ball.Owner == carrier.CurrentMutanimal;
                }, 900);

                // Runs toward the middle of the 640 px wide view, so the creature has room to
                // reach full speed.
                ActionInput run = carrier.CurrentMutanimal.Position.X < 320 ? battle.Seats[1].Right : battle.Seats[1].Left;
                run.UpdateNetworkState(true);
                battle.Frames(10);
                // The carrier's expected speed is 0.7 times the movement speed of the first
                // "Beast" level, checked to one decimal.
                float speed = scene.Levels.Single(l => l.Name == "Beast").Levels[0].MovementSpeed;
                Assert.Equal(0.7f * speed, Math.Abs(carrier.CurrentMutanimal.Body.Velocity.X), 1);
                run.UpdateNetworkState(false);

                int score = carrier.Score;
                victim.CurrentMutanimal.TakeDamage(20, carrier.CurrentMutanimal);
                Assert.Equal(score + 20, carrier.Score);

                // Three points more than the carrier has, which only holding the ball can add.
                scene.GameRules.Info.WinningScore = carrier.Score + 3;
                battle.RunUntil(() => scene.WinnerPlayerIndex == carrier.PlayerIndex, 900);
                Assert.Equal(scene.GameRules.Info.WinningScore, carrier.Score);

                // Any hit on the carrier makes it drop the ball.
                carrier.CurrentMutanimal.TakeDamage(10, victim.CurrentMutanimal);
                Assert.Null(ball.Owner);
            }
        }

        [Fact]
        public void TheWinnerOverlayLeadsToTheStatisticsGraphOnEnterAfterFrame32()
        {
            string[] before = ReplayFiles();
            try
            {
                using (BattleRunner battle = new BattleRunner("Classic", "Jungle"))
                {
                    battle.Battle.GameRules.Info.WinningScore = 40;
                    Player loser = battle.Join(0);
                    Player winner = battle.Join(1);
                    loser.CurrentMutanimal.TakeDamage(40, winner.CurrentMutanimal);

                    // An Enter this early is ignored: the battle stays the current scene.
                    battle.Runner.Press(battle.Runner.Menu.Enter);
                    Assert.Same(battle.Battle, battle.Runner.Scene);

                    battle.Frames(40);
                    battle.Runner.Press(battle.Runner.Menu.Enter);
                    battle.Runner.RunUntil(battle.Game.StatisticsScene, 120);

                    Graph graph = battle.Game.StatisticsScene.Statistics.ScoreGraph;
                    // The graph's top equals the winning score, and the series end at each
                    // player's final score.
                    Assert.Equal(40, ((Axis)graph.YAxis).Max);
                    Assert.Equal(new[] { "P1:0", "P2:40" }, graph.Series.Select(s => s.Individual.Name + ":" + s.Points.Last().Y));
                }
            }
            finally
            {
                // Runs even when an assert fails, so no replay is left behind.
                DeleteReplays(before);
            }
        }
    }
}
