/*
 * Covers XML content loading, input polling and scene switching. Poll pushes one keyboard state
 * and four gamepad states into the static InputManager, and every ActionInput binding then reads
 * pressed and pressed-once from that shared state, so the order of Poll calls inside a test
 * decides what each assert sees. The first test writes two named input entries to an XML file,
 * reads them back through XmlContentManager and checks its cache. The last test drives
 * SceneManager with stub scenes and a stub transition that only count their Update and Draw calls.
 */
using System;
using System.IO;
using Bismuth.Framework;
using Bismuth.Framework.Input;
using Bismuth.Framework.SceneFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Mutanimalz;
using Xunit;

namespace Mutanimalz.Tests
{
    /// <summary>
    /// The XML content, input and scene core. One class, so the tests that poll the shared input
    /// state run one after another.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Each call is one input update: pressed-once is judged against the previous call. Only
        /// gamepad one gets buttons; the other three pads are default states with nothing held.
        /// </summary>
        private static void Poll(Keys[] keys, params Buttons[] pad1)
        {
            InputManager.Update(new KeyboardState(keys), new[]
            {
                new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, pad1), new GamePadState(), new GamePadState(), new GamePadState()
            });
        }

        [Fact]
        public void NamedEntryLoadsSharedOrFreshAndItsBindingsWork()
        {
            // Written as XmlGenerator.CreateInput writes Input.xml.
            XmlContent content = new XmlContent();
            MenuInput menu = new MenuInput { Name = "Menu", Up = new ActionInput(Keys.Up), Enter = new ActionInput(Keys.Enter) };
            menu.Up.GamePad1 = new[] { Buttons.DPadUp };
            content.Add(menu);
            content.Add(new SceneInput { Name = "Scene", Quit = new ActionInput(Keys.Escape) });
            Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "Content", "Test"));
            new XmlSerializer<XmlContent>(typeof(MenuInput), typeof(SceneInput)).Save(Path.Combine(AppContext.BaseDirectory, "Content", "Test", "Input.xml"), content);

            XmlContentManager xml = new XmlContentManager(new ContentManager(new GameServiceContainer(), "Content"), typeof(MenuInput), typeof(SceneInput));
            MenuInput loaded = xml.Load<MenuInput>("Test/Input", "Menu");

            Assert.Same(loaded, xml.Load<MenuInput>("Test/Input", "Menu"));
            Assert.NotSame(loaded, xml.Load<MenuInput>("Test/Input", "Menu", true));
            Assert.Equal(new[] { Keys.Escape }, xml.Load<SceneInput>("Test/Input", "Scene").Quit.Keys);

            Poll(new Keys[0], Buttons.DPadUp);
            Assert.True(loaded.Up.IsPressed);
            Assert.False(loaded.Enter.IsPressed);
            // Enter goes down on this update, so it is pressed once; the gamepad is now released,
            // so Up is up.
            Poll(new[] { Keys.Enter });
            Assert.True(loaded.Enter.IsPressedOnce);
            Assert.False(loaded.Up.IsPressed);
        }

        [Fact]
        public void PressedOnceOnlyOnTheUpdateTheButtonGoesDown()
        {
            ActionInput keyboard = new ActionInput(Keys.M) { GamePad1 = new[] { Buttons.A } };
            ActionInput network = new ActionInput(true);
            // Pressed-once is true only where a step is down and the step before was up: index 1
            // and index 4. At index 2 the input is still held, so it is false.
            bool[] down = { false, true, true, false, true };
            bool[] once = { false, true, false, false, true };

            for (int i = 0; i < down.Length; i++)
            {
                // The last press comes from the gamepad.
                Poll(down[i] && i < 4 ? new[] { Keys.M } : new Keys[0], down[i] && i == 4 ? new[] { Buttons.A } : new Buttons[0]);
                // The network input ignores Poll and takes its state only from this call.
                network.UpdateNetworkState(down[i]);

                Assert.Equal(down[i], keyboard.IsPressed);
                Assert.Equal(once[i], keyboard.IsPressedOnce);
                Assert.Equal(down[i], network.IsPressed);
                Assert.Equal(once[i], network.IsPressedOnce);
            }

            // Alt+Enter: reported once per press, even when no input update comes in between.
            KeyboardState enter = new KeyboardState(Keys.LeftAlt, Keys.Enter);
            Poll(new Keys[0]);
            Assert.True(enter.IsKeyPressedOnce(Keys.Enter));
            Assert.False(enter.IsKeyPressedOnce(Keys.Enter));
            // After an update with Enter up, the same state reports Enter once again.
            Poll(new[] { Keys.LeftAlt });
            Assert.True(enter.IsKeyPressedOnce(Keys.Enter));
        }

        private class Scene : GameScene
        {
            public int Updates;
            public int Draws;

            public Scene() : base(null)
            {
            }

            public override void Update(GameTime gameTime)
            {
                Updates++;
            }

            public override void Draw(GameTime gameTime)
            {
                Draws++;
            }
        }

        /// <summary>
        /// Finishes after exactly two updates, which lets the test count how long the manager hands
        /// frames to it.
        /// </summary>
        private class Transition : ISceneTransition
        {
            public GameScene From;
            public GameScene To;
            public int Updates;
            public int Draws;

            public bool IsFinished
            {
                get { return Updates == 2; }
            }

            public void Begin(GameScene currentScene, GameScene nextScene)
            {
                From = currentScene;
                To = nextScene;
            }

            public void Update(GameTime gameTime)
            {
                Updates++;
            }

            public void Draw(GameTime gameTime)
            {
                Draws++;
            }
        }

        [Fact]
        public void SceneChangesThroughATransition()
        {
            SceneManager manager = new SceneManager(null);
            Scene title = new Scene();
            Scene battle = new Scene();
            Transition fade = new Transition();
            GameTime time = new GameTime();
            manager.AddScene("Title", title);
            manager.AddScene("Battle", battle);

            manager.ChangeScene("Title");
            manager.Update(time);
            manager.Draw(time);
            manager.ChangeScene("Battle", fade);
            Assert.Same(title, fade.From);
            Assert.Same(battle, fade.To);

            // The transition alone updates and draws until it is finished; then the next scene.
            for (int i = 0; i < 3; i++)
            {
                manager.Update(time);
                manager.Draw(time);
            }

            // Trace of the loop: pass 0 gives the transition update 1 and draw 1; in pass 1 its
            // second update finishes it, so that pass's draw already goes to Battle; pass 2
            // updates and draws Battle. This gives 2/1 for the fade and 1/2 for Battle, and Title
            // stays at 1/1.
            Assert.Equal(2, fade.Updates);
            Assert.Equal(1, fade.Draws);
            Assert.Equal(1, title.Updates);
            Assert.Equal(1, title.Draws);
            Assert.Equal(1, battle.Updates);
            Assert.Equal(2, battle.Draws);
        }
    }
}
