using System;
using System.Linq;
using System.Reflection;
using Bismuth.Framework.Input;
using Mutanimalz.GameObjects;
using Mutanimalz.Scenes;
using Xunit;

namespace Mutanimalz.Tests
{
    /// <summary>
    /// A battle of the real game: the rules chosen as game-mode selection chooses them, the map
    /// loaded and shown as world selection does, and the four seats' player inputs switched to
    /// their network form, the way replays drive players.
    /// </summary>
    public sealed class BattleRunner : IDisposable
    {
        private static readonly FieldInfo SelectedIndexField = typeof(GameModeSelectionScene).GetField("_selectedMenuIndex", BindingFlags.NonPublic | BindingFlags.Instance);

        public GameRunner Runner { get; private set; }
        public PlayerInput[] Seats { get; private set; }

        public BattleRunner(string rules, string map)
        {
            Runner = new GameRunner();
            MutanimalzGame game = Runner.Game;

            Seats = game.XmlContent.LoadAll<PlayerInput>("Input/PlayerInput");
            foreach (PlayerInput seat in Seats)
            {
                seat.Up = new ActionInput(true);
                seat.Down = new ActionInput(true);
                seat.Left = new ActionInput(true);
                seat.Right = new ActionInput(true);
                seat.ActionA = new ActionInput(true);
                seat.ActionB = new ActionInput(true);
            }

            string[] names = game.XmlContent.LoadAll<GameRulesInfo>("GameRules").Select(r => r.Name).ToArray();
            SelectedIndexField.SetValue(game.GameModeSelectionScene, Array.IndexOf(names, rules));
            Assert.Equal(rules, game.GameModeSelectionScene.SelectedGameRules.Info.Name);

            WorldMaps maps = game.XmlContent.Load<WorldMaps>("WorldMaps", "WorldMaps");
            game.LoadWorldMap(maps.Maps.Single(m => m.Title == map));
            game.SceneManager.ChangeScene("BattleScene");
            Runner.Frames(1);
        }

        public MutanimalzGame Game
        {
            get { return Runner.Game; }
        }

        public BattleScene Battle
        {
            get { return Runner.Game.BattleScene; }
        }

        public void Frames(int count)
        {
            Runner.Frames(count);
        }

        /// <summary>
        /// The seat presses A to join and the frames run until its creature stands in the world.
        /// </summary>
        public Player Join(int seat)
        {
            Runner.Press(Seats[seat].ActionA);
            Player player = Battle.Players.Single(p => p.Input == Seats[seat]);

            for (int i = 0; i < 300 && (player.CurrentMutanimal == null || player.CurrentMutanimal.World == null); i++)
            {
                Frames(1);
            }

            Assert.NotNull(player.CurrentMutanimal.World);
            return player;
        }

        /// <summary>
        /// Runs frames until the condition holds, at most the given number.
        /// </summary>
        public void RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Frames(1);
            }

            Assert.True(condition());
        }

        public void Dispose()
        {
            Runner.Dispose();
        }
    }
}
