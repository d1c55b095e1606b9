/*
 * A horizontal shake: Update advances a sine phase and writes an X offset scaled by the current
 * amount, and Matrix turns it into a translation. Given a duration, the amount holds until that
 * time runs out. It then shrinks by 0.02 per millisecond, and the quake finishes once the amount
 * reaches zero.
 */
using System;
using Microsoft.Xna.Framework;

namespace Mutanimalz.Earthquakes
{
    public class EarthquakeX : IEarthquake
    {
        private Vector3 _translation;

        private float _timer;
        private float _amount;
        private float _duration;
        private float _speed = 0.03f;
        private bool _isFinished = true;

        /// <summary>
        /// With no duration the amount shrinks at once; amount 10 lasts 500 ms of elapsed time.
        /// </summary>
        public EarthquakeX(float amount)
        {
            _timer = 0;

            _amount = amount;

            _isFinished = false;
        }
        public EarthquakeX(float amount, float duration, float speed)
        {
            _timer = 0;

            _amount = amount;
            _isFinished = false;
            _duration = duration;
            _speed = speed;
        }
        public bool IsFinished { get { return _isFinished; } }

        public Matrix Matrix { get { return Matrix.CreateTranslation(_translation); } }

        public void Update(GameTime gameTime)
        {
            var et = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (!_isFinished)
            {
                // The phase advances by speed times milliseconds, so the default 0.03 gives about
                // one full sine cycle every 209 ms.
                _timer += _speed * et;

                if (_duration > 0)
                {
                    _duration -= et;
                }
                else
                {
                    _amount -= 0.02f * et;
                }

                if (_amount > 0)
                {
                    // The offset is truncated to whole units: sin 0.5 × 3 ≈ 1.44 gives 1, so
                    // amounts below 1 give no visible shake.
                    _translation.X = (int)(Math.Sin(_timer) * _amount);
                }
                else
                {
                    _isFinished = true;
                }
            }
            
        }
    }
}
