using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;

namespace Bismuth.Framework.Input
{
    /// <summary>
    /// One logical button: pressed while any of its keys or any of its buttons on gamepads 1-4 is
    /// down. The network form (new ActionInput(true)) ignores the devices and is driven by
    /// UpdateNetworkState instead, one call per game update (replays).
    /// </summary>
    public class ActionInput
    {
        private readonly bool _isNetworkControlled;
        private bool _networkState;
        private bool _previousNetworkState;

        public Keys[] Keys { get; set; }
        public Buttons[] GamePad1 { get; set; }
        public Buttons[] GamePad2 { get; set; }
        public Buttons[] GamePad3 { get; set; }
        public Buttons[] GamePad4 { get; set; }

        public ActionInput()
        {
        }

        public ActionInput(Keys key)
        {
            Keys = new[] { key };
        }

        public ActionInput(bool isNetworkControlled)
        {
            _isNetworkControlled = isNetworkControlled;
        }

        /// <summary>
        /// Held down.
        /// </summary>
        public bool IsPressed
        {
            get { return _isNetworkControlled ? _networkState : IsDown(InputManager.CurrentKeyboard, InputManager.CurrentGamePads); }
        }

        /// <summary>
        /// Went down since the previous update.
        /// </summary>
        public bool IsPressedOnce
        {
            get
            {
                if (_isNetworkControlled)
                {
                    return _networkState && !_previousNetworkState;
                }

                return IsPressed && !IsDown(InputManager.PreviousKeyboard, InputManager.PreviousGamePads);
            }
        }

        public void UpdateNetworkState(bool isPressed)
        {
            _previousNetworkState = _networkState;
            _networkState = isPressed;
        }

        private bool IsDown(KeyboardState keyboard, GamePadState[] gamePads)
        {
            return IsAnyDown(Keys, keyboard.IsKeyDown)
                || IsAnyDown(GamePad1, gamePads[0].IsButtonDown)
                || IsAnyDown(GamePad2, gamePads[1].IsButtonDown)
                || IsAnyDown(GamePad3, gamePads[2].IsButtonDown)
                || IsAnyDown(GamePad4, gamePads[3].IsButtonDown);
        }

        private static bool IsAnyDown<T>(T[] bindings, Func<T, bool> isDown)
        {
            return bindings != null && bindings.Any(isDown);
        }
    }
}
