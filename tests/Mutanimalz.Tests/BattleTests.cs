/*
 * Drives real battles through BattleRunner to check joining and team choice, HUD slot order,
 * attacks that damage and score, stun lengths, morph pads and the pause menu. Each test builds a
 * battle for a rules name and map, joins seats by pressing A, injects button presses or held
 * network states into the seats, and advances the game with Frames or RunUntil. RunUntil fails the
 * test if its condition is still false after the frame limit. The private helpers StunnedUpdates
 * and MorphOnPad share this runner. The pause-menu test reads private menu fields through
 * MenuTests.Field.
 */
using System.Collections.Generic;
using System.Linq;
using Bismuth.Framework.Input;
using Bismuth.Framework.SceneFramework;
using Microsoft.Xna.Framework;
using Mutanimalz.GameObjects;
using Xunit;

namespace Mutanimalz.Tests
{
    public class BattleTests
    {
        [Theory]
        [InlineData("Classic", Team.None)]
        [InlineData("Team Classic", Team.B)]
        public void APlayerJoinsPicksATeamAndSpawnsOnAPad(string rules, Team team)
        {
            using (BattleRunner battle = new BattleRunner(rules, "Jungle"))
            {
                PlayerInput seat = battle.Seats[1];
                battle.Runner.Press(seat.ActionA);
                Player player = battle.Battle.Players.Single(p => p.Input == seat);

                // In team rules the joining player first selects a team; pressing Right and then A
                // in this case picks Team.B, the team the InlineData expects.
                if (team != Team.None)
                {
                    Assert.True(player.IsSelectingTeam);
                    battle.Runner.Press(seat.Right);
                    battle.Runner.Press(seat.ActionA);
                }

                // The 80 frames give the spawn time to finish before the creature's world, team
                // and position are checked.
                battle.Frames(80);
                Mutanimal ump = player.CurrentMutanimal;
                Assert.Same(battle.Battle.World, ump.World);
                Assert.Equal(team, ump.Team);
                // The spawn position is matched to a player start by X only.
                Assert.Contains(battle.Battle.World.PlayerStarts, s => s.Position.X == ump.Position.X);

                // The HUD slots follow the seats, not the order of joining.
                battle.Runner.Press(battle.Seats[0].ActionA);
                Assert.Same(battle.Seats[0], battle.Battle.HUDS[0].Player.Input);
                Assert.Same(seat, battle.Battle.HUDS[1].Player.Input);
            }
        }

        /// <summary>
        /// Slot indexes follow Player.AllMutanimalz, where 0 is the base form, so each case first
        /// morphs into creature slot 1, 2 or 3.
        /// </summary>
        [Theory]
        [InlineData(1, "A")] // Beast punch
        [InlineData(1, "B")] // Beast stomp: the shockwave
        [InlineData(2, "A")] // Spikey spikes
        [InlineData(3, "A")] // Hawk egg
        public void AnAttackDamagesAnotherPlayer(int creature, string action)
        {
            using (BattleRunner battle = new BattleRunner("Classic", "Jungle"))
            {
                Player attacker = battle.Join(0);
                Mutanimal target = battle.Join(1).CurrentMutanimal;
                attacker.MorphTo(creature);
                battle.Frames(40);

                // The attacker faces right with the target 8 pixels in front of it on the same
                // row, within reach of each tested attack.
                attacker.CurrentMutanimal.Position = new Vector2(300, 320);
                attacker.CurrentMutanimal.Direction = Direction.Right;
                target.Position = new Vector2(308, 320);
                // Two frames pass so the moved bodies settle before the attack button is pressed.
                battle.Frames(2);
                battle.Runner.Press(action == "A" ? battle.Seats[0].ActionA : battle.Seats[0].ActionB);
                battle.Frames(20);

                Assert.True(target.HealthPoints < 200);
                // The target has not morphed and starts at 200 health, and Classic scores the
                // damage dealt as points, so the score equals the health lost.
                Assert.Equal(200 - target.HealthPoints, attacker.Score);
            }
        }

        /// <summary>
        /// The updates for which the target stays stunned once it is hit.
        /// </summary>
        private static int StunnedUpdates(BattleRunner battle, Mutanimal target)
        {
            // Up to 30 frames are allowed for the hit to land. Then every frame run while the stun
            // lasts is counted, up to a cap of 120.
            battle.RunUntil(() => target.IsStunned, 30);
            int updates = 0;
            for (; updates < 120 && target.IsStunned; updates++)
            {
                battle.Frames(1);
            }

            return updates;
        }

        [Fact]
        public void ABeastsPunchAndDischargeEachStrikeOnce()
        {
            using (BattleRunner battle = new BattleRunner("Classic", "Jungle"))
            {
                Player attacker = battle.Join(0);
                Mutanimal target = battle.Join(1).CurrentMutanimal;
                attacker.MorphTo(1);
                battle.Frames(40);
                Mutanimal beast = attacker.CurrentMutanimal;
                beast.Position = new Vector2(300, 320);
                beast.Direction = Direction.Right;
                target.Position = new Vector2(308, 320);
                battle.Frames(2);

                // One hit stuns for 200 ms, 12 updates, however long the punch's frame shows.
                battle.Runner.Press(battle.Seats[0].ActionA);
                Assert.Equal(12, StunnedUpdates(battle, target));
                // The punch takes 40 of the 200 health points.
                Assert.Equal(160, target.HealthPoints);

                // Down held stores a charge; A lets it go in one blast as it is pressed, so one of
                // its 12 updates passes with the release.
                battle.Seats[0].Down.UpdateNetworkState(true);
                battle.RunUntil(() => beast.InventoryContains<Inventories.FireCharged>(), 120);
                battle.Seats[0].Down.UpdateNetworkState(false);
                // The target is placed 20 pixels ahead of the beast, wherever the charging left
                // it.
                target.Position = new Vector2(beast.Position.X + 20, 320);
                battle.Frames(2);
                battle.Runner.Press(battle.Seats[0].ActionA);
                Assert.Equal(11, StunnedUpdates(battle, target));
                // The released charge takes 50, from 160 down to 110.
                Assert.Equal(110, target.HealthPoints);
            }
        }

        [Fact]
        public void MorphingOnAPadTurnsIntoItsCreatureAndAgainLevelsUp()
        {
            using (BattleRunner battle = new BattleRunner("Classic", "Jungle"))
            {
                Player player = battle.Join(0);
                // The first activated pad is used, and the type it gives is the slot the player
                // turns into.
                int type = MorphOnPad(battle, player, battle.Battle.World.PlayerStarts.First(s => s.IsActivated));
                Assert.Same(player.AllMutanimalz[type], player.CurrentMutanimal);
                // A first morph into a creature starts it on level 0.
                Assert.Equal(0, player.CurrentMutanimal.Level);

                PlayerStart pad = null;
                // The holograms change over time, so the test waits up to 1800 frames for an
                // activated pad that shows the same creature again.
                for (int i = 0; i < 1800 && pad == null; i++)
                {
                    battle.Frames(1);
                    pad = battle.Battle.World.PlayerStarts.FirstOrDefault(s => s.IsActivated && s.Holograms.FrameIndex + 1 == type);
                }

                MorphOnPad(battle, player, pad);
                Assert.Same(player.AllMutanimalz[type], player.CurrentMutanimal);
                // Morphing onto a pad of the creature already worn raises its level instead of
                // changing the form.
                Assert.Equal(1, player.CurrentMutanimal.Level);
            }
        }

        /// <summary>
        /// Stands the player's creature on the pad and presses Down; returns the pad's creature.
        /// </summary>
        private static int MorphOnPad(BattleRunner battle, Player player, PlayerStart pad)
        {
            player.CurrentMutanimal.Position = pad.Position;
            // Hologram frame 0 maps to slot 1, because slot 0 is the base form.
            int type = pad.Holograms.FrameIndex + 1;
            battle.Runner.Press(player.Input.Down);
            battle.Frames(40);
            // Using a pad deactivates it.
            Assert.False(pad.IsActivated);
            return type;
        }

        [Theory]
        [InlineData(0)] // Resume
        [InlineData(1)] // Select Level
        [InlineData(2)] // Main Menu
        [InlineData(3)] // Exit Game
        public void ThePauseMenuFreezesTheBattleAndLeadsToItsEntries(int entry)
        {
            using (BattleRunner battle = new BattleRunner("Classic", "Jungle"))
            {
                bool exiting = false;
                battle.Game.Exiting += (sender, args) => exiting = true;
                SceneInput input = battle.Game.XmlContent.Load<SceneInput>("Input/Input", "Scene");
                // The Quit action is swapped for a network input so that Press can trigger the
                // pause menu.
                input.Quit = new ActionInput(true);
                battle.Runner.Press(input.Quit);

                // The entries stay one under another where the menu placed them.
                object menu = MenuTests.Field<object>(battle.Battle, "_menu");
                Assert.Equal(new[] { 140f, 170f, 200f, 250f }, MenuTests.Field<List<MenuItem>>(menu, "_menuItems").Select(item => item.Position.Y));

                battle.Runner.Press(battle.Seats[0].ActionA);
                // While the menu is open, seat 0 pressing A does not start it playing.
                Assert.False(battle.Battle.Players[0].IsPlaying);

                // Each press of Down moves the selection one entry lower, from Resume at index 0.
                for (int i = 0; i < entry; i++)
                {
                    battle.Runner.Press(battle.Runner.Menu.Down);
                }

                battle.Runner.Press(battle.Runner.Menu.Enter);
                Assert.Equal(entry == 3, exiting);
                // The expected scene is indexed by entry. Exit Game expects the battle to stay
                // current and is checked only through the Exiting event.
                GameScene[] scenes = { battle.Battle, battle.Game.WorldSelectionScene, battle.Game.TitleScene, battle.Battle };
                battle.Runner.RunUntil(scenes[entry], 120);

                if (entry == 0)
                {
                    // After Resume a seat can still join, so the battle runs again.
                    battle.Join(0);
                }
            }
        }
    }
}
