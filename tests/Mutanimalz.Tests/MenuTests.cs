using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Assets;
using Mutanimalz.GameObjects;
using Xunit;

namespace Mutanimalz.Tests
{
    /// <summary>
    /// The start and the menus, played through the real game with the menu input.
    /// </summary>
    public class MenuTests
    {
        internal static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Skips the intro with Enter and waits for the title.
        /// </summary>
        private static GameRunner StartAtTitle()
        {
            GameRunner runner = new GameRunner();
            runner.Press(runner.Menu.Enter);
            runner.RunUntil(runner.Game.TitleScene, 60);
            return runner;
        }

        [Fact]
        public void TheIntroEndsByItselfOnTheTitleWithItsThemeTitleAndEntries()
        {
            using (GameRunner runner = new GameRunner())
            {
                MutanimalzGame game = runner.Game;

                // 8 s of intro and the white fade.
                runner.RunUntil(game.TitleScene, 600);
                Assert.False(game.IntroScene.Intro_Pad.IsRunning);
                Assert.True(game.IntroScene.Music_Theme.IsRunning);

                // The title fades in and the entries drop, bounce and come to rest on their floors.
                runner.Frames(120);
                foreach (MenuItem item in Field<List<MenuItem>>(game.TitleScene, "_menuItems"))
                {
                    Assert.Equal(item.Floor, item.Position.Y);
                }

                // The title is drawn over the background: its centre shows the title's texture.
                game.Resolution.ResetViewport();
                game.SceneManager.Draw(new GameTime());
                Color[] screen = new Color[1];
                Color[] texel = new Color[1];
                Vector2 centre = Vector2.Transform(new Vector2(320, 80), game.Resolution.TransformMatrix);
                game.GraphicsDevice.GetBackBufferData(new Rectangle((int)centre.X, (int)centre.Y, 1, 1), screen, 0, 1);
                game.Content.Load<Texture2D>("Textures/Menu/Title").GetData(0, new Rectangle(160, 48, 1, 1), texel, 0, 1);
                Assert.Equal(texel[0], screen[0]);
            }
        }

        [Fact]
        public void TheTitleEntriesLeadToTheirScenesAndExitEndsTheGame()
        {
            using (GameRunner runner = StartAtTitle())
            {
                MutanimalzGame game = runner.Game;

                // Up from the first entry wraps to Exit and Down back to Start Game.
                runner.Press(runner.Menu.Up);
                runner.Press(runner.Menu.Down);
                runner.Press(runner.Menu.Enter);
                runner.RunUntil(game.GameModeSelectionScene, 60);
                runner.Press(runner.Menu.Back);
                runner.RunUntil(game.TitleScene, 60);

                runner.Press(runner.Menu.Down);
                runner.Press(runner.Menu.Enter);
                runner.RunUntil(game.InstructionsScene, 60);
                runner.Press(runner.Menu.Back);
                runner.RunUntil(game.TitleScene, 60);

                // Credits come and go without a fade; they scroll up by themselves at 0.02 px/ms,
                // at 0.2 px/ms while Down is held.
                runner.Press(runner.Menu.Down);
                runner.Press(runner.Menu.Enter);
                Assert.Same(game.CreditsScene, runner.Scene);
                float top = Field<float>(game.CreditsScene, "_pos");
                runner.Frames(30);
                float bySelf = Field<float>(game.CreditsScene, "_pos");
                runner.Menu.Down.UpdateNetworkState(true);
                runner.Frames(30);
                runner.Menu.Down.UpdateNetworkState(false);
                Assert.Equal(10f, top - bySelf, 2);
                Assert.Equal(100f, bySelf - Field<float>(game.CreditsScene, "_pos"), 2);
                runner.Press(runner.Menu.Back);
                Assert.Same(game.TitleScene, runner.Scene);

                bool exiting = false;
                game.Exiting += (sender, args) => exiting = true;
                runner.Press(runner.Menu.Down);
                runner.Press(runner.Menu.Enter);
                Assert.True(exiting);
            }
        }

        [Fact]
        public void GameModeSelectionOffersTheEightModesAndTheReplays()
        {
            using (GameRunner runner = StartAtTitle())
            {
                MutanimalzGame game = runner.Game;
                runner.Press(runner.Menu.Enter);
                runner.RunUntil(game.GameModeSelectionScene, 60);

                List<Type> rules = new List<Type>();
                for (int i = 0; i < 9; i++)
                {
                    rules.Add(game.GameModeSelectionScene.SelectedGameRules.GetType());
                    Assert.DoesNotContain("{", game.GameModeSelectionScene.SelectedGameRules.Info.Description);
                    runner.Press(runner.Menu.Down);
                }

                // Down past the last entry wraps to the first, Up back to the last: Replays.
                Assert.Same(rules[0], game.GameModeSelectionScene.SelectedGameRules.GetType());
                string[] expected = { "BattleBall", "Classic", "DeathMatch", "Domination", "Replay", "Survival", "TeamClassic", "TeamDeathMatch", "TeamDomination" };
                Assert.Equal(expected.Select(name => name + "GameRules"), rules.Select(type => type.Name).OrderBy(name => name, StringComparer.Ordinal));

                runner.Press(runner.Menu.Up);
                Assert.Equal("Replays", game.GameModeSelectionScene.SelectedGameRules.Name);
                runner.Press(runner.Menu.Enter);
                runner.RunUntil(game.SelectReplayScene, 60);
                runner.Press(runner.Menu.Back);
                runner.RunUntil(game.GameModeSelectionScene, 60);
            }
        }

        [Fact]
        public void WorldSelectionMovesOverTheGridTurnsPagesAtItsEdgesAndStartsTheChosenMap()
        {
            using (GameRunner runner = StartAtTitle())
            {
                MutanimalzGame game = runner.Game;
                runner.Press(runner.Menu.Enter);
                runner.RunUntil(game.GameModeSelectionScene, 60);
                runner.Press(runner.Menu.Enter);
                runner.RunUntil(game.WorldSelectionScene, 60);

                // The maps as the scene ordered them: page p, row y, column x is map p * 9 + y * 3 + x.
                WorldMapInfo[] maps = game.XmlContent.Load<WorldMaps>("WorldMaps", "WorldMaps").Maps;
                int lastPage = (maps.Length - 1) / 9;
                Func<WorldMapInfo> selected = () => Field<WorldMapInfo[,]>(game.WorldSelectionScene, "_mapInfoMatrix")[Field<int>(game.WorldSelectionScene, "_y"), Field<int>(game.WorldSelectionScene, "_x")];

                // The cursor starts on the fifth map, the centre of the first page.
                Assert.Same(maps[4], selected());
                runner.Press(runner.Menu.Up);
                Assert.Same(maps[1], selected());
                runner.Press(runner.Menu.Left);
                Assert.Same(maps[0], selected());

                // Left of the first column turns back to the last page, onto its first row's last map.
                runner.Press(runner.Menu.Left);
                runner.Frames(30);
                Assert.Same(maps[Math.Min(lastPage * 9 + 2, maps.Length - 1)], selected());

                // Right past the last map of a row turns on to the next page, the first again.
                runner.Press(runner.Menu.Right);
                runner.Frames(30);
                Assert.Same(maps[0], selected());
                runner.Press(runner.Menu.Down);
                Assert.Same(maps[3], selected());

                // Back returns to the modes; choosing the map loads its world and fades to the battle.
                runner.Press(runner.Menu.Back);
                runner.RunUntil(game.GameModeSelectionScene, 60);
                runner.Press(runner.Menu.Enter);
                runner.RunUntil(game.WorldSelectionScene, 60);
                runner.Press(runner.Menu.Enter);
                runner.RunUntil(game.BattleScene, 60);
                Assert.Same(maps[3], Field<WorldMapInfo>(game.BattleScene, "_mapInfo"));

                // A map titled Random stands for another map, drawn again while the draw is itself.
                game.SceneManager.ChangeScene("WorldSelectionScene");
                runner.Frames(30);
                WorldMapInfo random = selected();
                random.Title = "Random";
                Randomizer.SetSeed(Enumerable.Range(0, 100).First(s => new Random(s).Next(maps.Length) == Array.IndexOf(maps, random)));
                runner.Press(runner.Menu.Enter);
                runner.RunUntil(game.BattleScene, 60);
                Assert.NotSame(random, Field<WorldMapInfo>(game.BattleScene, "_mapInfo"));
            }
        }

        [Fact]
        public void InstructionsPageBothWaysAndWrap()
        {
            using (GameRunner runner = StartAtTitle())
            {
                MutanimalzGame game = runner.Game;
                runner.Press(runner.Menu.Down);
                runner.Press(runner.Menu.Enter);
                runner.RunUntil(game.InstructionsScene, 60);

                // Each page slides in over 500 ms.
                int[] pages = new int[3];
                runner.Press(runner.Menu.Right);
                runner.Frames(30);
                pages[0] = Field<int>(game.InstructionsScene, "_index");
                runner.Press(runner.Menu.Left);
                runner.Frames(30);
                pages[1] = Field<int>(game.InstructionsScene, "_index");
                runner.Press(runner.Menu.Left);
                runner.Frames(30);
                pages[2] = Field<int>(game.InstructionsScene, "_index");
                Assert.Equal(new[] { 1, 0, game.InstructionsScene.Instructions.Length - 1 }, pages);
            }
        }
    }
}
