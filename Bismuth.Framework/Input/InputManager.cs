using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

[assembly: InternalsVisibleTo("Mutanimalz.Tests")]

namespace Bismuth.Framework.Input
{
    /// <summary>
    /// Polls the keyboard and the four gamepads once a frame. Every ActionInput reads this frame's
    /// and the previous frame's state from here, so IsPressedOnce is true for one frame only.
    /// Also stops gamepad vibrations whose time is up.
    /// </summary>
    public class InputManager
    {
        internal static KeyboardState CurrentKeyboard;
        internal static KeyboardState PreviousKeyboard;
        internal static GamePadState[] CurrentGamePads = new GamePadState[4];
        internal static GamePadState[] PreviousGamePads = new GamePadState[4];
        internal static readonly List<GamePadVibrator> Vibrators = new List<GamePadVibrator>();

        public void Update(GameTime gameTime)
        {
            GamePadState[] gamePads = new GamePadState[4];

            for (int i = 0; i < gamePads.Length; i++)
            {
                gamePads[i] = GamePad.GetState((PlayerIndex)i);
            }

            Update(Keyboard.GetState(), gamePads);

            float elapsed = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            for (int i = Vibrators.Count - 1; i >= 0; i--)
            {
                if (!Vibrators[i].Update(elapsed))
                {
                    Vibrators.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Makes the given states this frame's input.
        /// </summary>
        internal static void Update(KeyboardState keyboard, GamePadState[] gamePads)
        {
            PreviousKeyboard = CurrentKeyboard;
            CurrentKeyboard = keyboard;
            PreviousGamePads = CurrentGamePads;
            CurrentGamePads = gamePads;

            KeyboardStateExtensions.Release(keyboard);
        }
    }
}
