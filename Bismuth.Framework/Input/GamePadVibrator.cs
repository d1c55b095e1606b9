using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Bismuth.Framework.Input
{
    /// <summary>
    /// Rumbles the two motors of one gamepad for a while; InputManager.Update stops them.
    /// </summary>
    public class GamePadVibrator
    {
        private float _left;
        private float _right;
        private float _leftTime;
        private float _rightTime;

        public PlayerIndex PlayerIndex { get; set; }

        /// <summary>
        /// Strength 0..1 for duration milliseconds.
        /// </summary>
        public void RumbleLeft(float strength, float duration)
        {
            _left = strength;
            _leftTime = duration;
            Start();
        }

        public void RumbleRight(float strength, float duration)
        {
            _right = strength;
            _rightTime = duration;
            Start();
        }

        private void Start()
        {
            GamePad.SetVibration(PlayerIndex, _left, _right);

            if (!InputManager.Vibrators.Contains(this))
            {
                InputManager.Vibrators.Add(this);
            }
        }

        /// <summary>
        /// Stops the motors whose time is up; false once both are still.
        /// </summary>
        internal bool Update(float elapsed)
        {
            _leftTime -= elapsed;
            _rightTime -= elapsed;

            if ((_leftTime <= 0 && _left > 0) || (_rightTime <= 0 && _right > 0))
            {
                _left = _leftTime > 0 ? _left : 0;
                _right = _rightTime > 0 ? _right : 0;
                GamePad.SetVibration(PlayerIndex, _left, _right);
            }

            return _left > 0 || _right > 0;
        }
    }
}
