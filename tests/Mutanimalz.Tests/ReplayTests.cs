/*
 * Runs a full replay cycle through a BattleRunner. A scripted two-player Classic battle on Jungle
 * is recorded, then found in the replay selection list and checked against its file. It is then
 * played back to the same scores and deleted. Only seat 1 is driven, by setting its button states
 * each frame in WalkTo and by pressing keys on the runner; no input is set for seat 0. The replay
 * files present beforehand are listed first and handed to ModeTests.DeleteReplays in a finally
 * block, which runs even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mutanimalz.GameObjects;
using Mutanimalz.Scenes;
using Xunit;

namespace Mutanimalz.Tests
{
    public class ReplayTests
    {
        /// <summary>
        /// Reads SelectReplayScene's private menu list by reflection; if the field is renamed,
        /// GetField returns null and the test fails at GetValue.
        /// </summary>
        private static readonly FieldInfo MenuItemsField = typeof(SelectReplayScene).GetField("_menuItems", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Holds Left or Right, set once a frame as the recorder reads it, until the fighter is
        /// within reach of x.
        /// </summary>
        private static void WalkTo(BattleRunner battle, PlayerInput seat, Player player, float x, float reach)
        {
            // Capped at 600 frames so an unreachable x cannot hang the test, which means the loop
            // may end with the fighter still out of reach.
            for (int i = 0; i < 600 && Math.Abs(x - player.CurrentMutanimal.Position.X) > reach; i++)
            {
                float dx = x - player.CurrentMutanimal.Position.X;
                seat.Left.UpdateNetworkState(dx < 0);
                seat.Right.UpdateNetworkState(dx > 0);
                battle.Frames(1);
            }

            // Both directions are released so that no later frame inherits a held key.
            seat.Left.UpdateNetworkState(false);
            seat.Right.UpdateNetworkState(false);
        }

        [Fact]
        public void ARecordedBattleIsListedWithItsDetailsPlaysBackToTheSameScoresAndIsDeleted()
        {
            string[] before = ModeTests.ReplayFiles();
            try
            {
                using (BattleRunner battle = new BattleRunner("Classic", "Jungle"))
                {
                    MutanimalzGame game = battle.Game;
                    // The expected outcome is 0 for the victim and 40 for the attacker.
                    game.BattleScene.GameRules.Info.WinningScore = 40;
                    Player victim = battle.Join(0);
                    Player attacker = battle.Join(1);
                    PlayerInput seat = battle.Seats[1];

                    // Only inputs are recorded: the attacker morphs on a Beast pad and punches.
                    PlayerStart pad = null;
                    // Waits up to 900 frames for an activated PlayerStart with the Beast colour
                    // and keeps it in pad.
                    battle.RunUntil(() => (pad = game.BattleScene.World.PlayerStarts.FirstOrDefault(p => p.IsActivated && p.Color == ColorHelper.BeastColor)) != null, 900);
                    WalkTo(battle, seat, attacker, pad.Position.X, 6);
                    battle.Runner.Press(seat.Down);
                    battle.RunUntil(() => attacker.CurrentMutanimal is Beast && !attacker.IsMorphing, 900);
                    // Up to 20 rounds: walk to within 16 px of the victim, punch with ActionA,
                    // wait 30 frames; the loop stops once WinnerPlayerIndex leaves 0.
                    for (int i = 0; i < 20 && game.BattleScene.WinnerPlayerIndex == 0; i++)
                    {
                        WalkTo(battle, seat, attacker, victim.CurrentMutanimal.Position.X, 16);
                        battle.Runner.Press(seat.ActionA);
                        battle.Frames(30);
                    }

                    int[] scores = game.BattleScene.Players.Select(p => p.Score).ToArray();
                    Assert.Equal(new[] { 0, 40 }, scores.Take(2));
                    battle.Frames(40);
                    battle.Runner.Press(battle.Runner.Menu.Enter);
                    battle.Runner.RunUntil(game.StatisticsScene, 120);

                    // The list as game-mode selection opens it; a newer file that cannot be read is
                    // left out.
                    File.WriteAllText(Path.Combine(ModeTests.ReplayFolder, DateTime.Now.AddDays(1).ToString("yyyyMMddHHmmss") + ".mutreplay"), "Jungle");
                    game.SelectReplayScene.Initialize();
                    game.SceneManager.ChangeScene("SelectReplayScene");
                    ReplayMenuItem item = ((List<ReplayMenuItem>)MenuItemsField.GetValue(game.SelectReplayScene))[0];
                    Assert.DoesNotContain(item.Filename, before ?? new string[0]);
                    string[] lines = File.ReadAllLines(item.Filename);
                    // Each entry after index 12 is a comma-separated state. The sum of s[0] *
                    // (s[2] + 1) over all of them must equal the total stored at lines[12], which
                    // is read as ticks.
                    long[][] states = lines.Skip(13).Select(l => l.Split(',').Select(long.Parse).ToArray()).ToArray();
                    long ticks = states.Sum(s => s[0] * (s[2] + 1));
                    Assert.Equal(ticks, long.Parse(lines[12]));
                    // TotalTime is compared as that tick count formatted as hh:mm:ss.
                    Assert.Equal(new object[] { "Jungle", "Classic", 40, TimeSpan.FromTicks(ticks).ToString(@"hh\:mm\:ss") },
                        new object[] { item.Info.MapInfo.Title, item.Info.Rules.Name, item.Info.Rules.Info.WinningScore, item.Info.TotalTime });

                    // Played back at four times the speed.
                    battle.Runner.Press(battle.Runner.Menu.Enter);
                    battle.Runner.RunUntil(game.BattleScene, 120);
                    battle.Runner.Press(battle.Runner.Menu.Right);
                    battle.Runner.Press(battle.Runner.Menu.Right);
                    // The recorded update count is the sum of s[2] + 1; the loop below runs at
                    // most half of it and stops once WinnerPlayerIndex leaves 0.
                    long updates = states.Sum(s => s[2] + 1);
                    for (int i = 0; i < updates / 2 && game.BattleScene.WinnerPlayerIndex == 0; i++)
                    {
                        battle.Frames(1);
                    }

                    // Playing back only the recorded inputs must reproduce every player's score,
                    // not just the first two.
                    Assert.Equal(scores, game.BattleScene.Players.Select(p => p.Score));

                    battle.Runner.Press(battle.Runner.Menu.Back);
                    battle.Runner.RunUntil(game.SelectReplayScene, 120);
                    // Deleting from the selection scene must remove both the file on disk and its
                    // entry in the menu list.
                    battle.Runner.Press(battle.Runner.Menu.Delete);
                    Assert.False(File.Exists(item.Filename));
                    Assert.DoesNotContain((List<ReplayMenuItem>)MenuItemsField.GetValue(game.SelectReplayScene), i => i.Filename == item.Filename);
                }
            }
            finally
            {
                ModeTests.DeleteReplays(before);
            }
        }
    }
}
