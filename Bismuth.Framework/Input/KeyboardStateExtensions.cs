using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Bismuth.Framework.Input
{
    public static class KeyboardStateExtensions
    {
        /// <summary>
        /// Keys reported pressed that have not been seen up since.
        /// </summary>
        private static readonly HashSet<Keys> _reported = new HashSet<Keys>();

        /// <summary>
        /// True once per press: when the key is down and has not been reported since it was last
        /// seen up (by this method or by InputManager.Update). So it holds even on a frame on which
        /// InputManager.Update is skipped.
        /// </summary>
        public static bool IsKeyPressedOnce(this KeyboardState state, Keys key)
        {
            if (state.IsKeyDown(key))
            {
                return _reported.Add(key);
            }

            _reported.Remove(key);

            return false;
        }

        internal static void Release(KeyboardState state)
        {
            _reported.RemoveWhere(state.IsKeyUp);
        }
    }
}
