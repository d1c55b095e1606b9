using System;
using System.Diagnostics;
using System.Reflection;
using Bismuth.Framework.Input;
using Bismuth.Framework.SceneFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;

// The game tests own the one window, and every test shares the static input state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mutanimalz.Tests
{
    /// <summary>
    /// The real game as Program starts it, run frame by frame under Xvfb. The menu is driven the
    /// way replays drive players: its actions are switched to their network form.
    /// </summary>
    public sealed class GameRunner : IDisposable
    {
        private static readonly FieldInfo CurrentSceneField = typeof(SceneManager).GetField("_currentScene", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo TimerField = typeof(Game).GetField("_gameTimer", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo PreviousTicksField = typeof(Game).GetField("_previousTicks", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo AccumulatedTimeField = typeof(Game).GetField("_accumulatedElapsedTime", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo SoundStateField = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);

        public MutanimalzGame Game { get; private set; }
        public MenuInput Menu { get; private set; }

        public GameRunner()
        {
            Game = new MutanimalzGame(false);
            // Initialize, LoadContent and the first update.
            Game.RunOneFrame();

            Menu = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");
            Menu.Up = new ActionInput(true);
            Menu.Down = new ActionInput(true);
            Menu.Left = new ActionInput(true);
            Menu.Right = new ActionInput(true);
            Menu.Enter = new ActionInput(true);
            Menu.Back = new ActionInput(true);
            Menu.Delete = new ActionInput(true);
        }

        public GameScene Scene
        {
            get { return (GameScene)CurrentSceneField.GetValue(Game.SceneManager); }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Presses for one update, then releases for one.
        /// </summary>
        public void Press(ActionInput input)
        {
            input.UpdateNetworkState(true);
            RunOneUpdate();
            input.UpdateNetworkState(false);
            RunOneUpdate();
        }

        /// <summary>
        /// A frame the game has to catch up on runs several updates, which would hold a press
        /// through all of them; this frame is made one update long.
        /// </summary>
        private void RunOneUpdate()
        {
            PreviousTicksField.SetValue(Game, ((Stopwatch)TimerField.GetValue(Game)).Elapsed.Ticks);
            AccumulatedTimeField.SetValue(Game, Game.TargetElapsedTime);
            Game.RunOneFrame();
        }

        /// <summary>
        /// Runs until the scene is current, at most the given number of frames.
        /// </summary>
        public void RunUntil(GameScene scene, int maxFrames)
        {
            for (int i = 0; i < maxFrames && Scene != scene; i++)
            {
                Game.RunOneFrame();
            }

            Assert.Same(scene, Scene);
        }

        public void Dispose()
        {
            Game.Dispose();
            // MonoGame closes OpenAL with the game but leaves the sound system marked as started,
            // which would leave the next game of this process without audio.
            SoundStateField.SetValue(null, Enum.ToObject(SoundStateField.FieldType, 0));
        }
    }
}
