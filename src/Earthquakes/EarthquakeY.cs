/*
 * Produces a vertical screen shake as a translation matrix. Each Update advances a sine phase by
 * speed times elapsed milliseconds and sets the Y offset to that sine times the current amplitude.
 * The amplitude holds while the optional duration lasts, then drops by 0.02 per millisecond until
 * it reaches zero, which marks the quake finished.
 */
using System;
using Microsoft.Xna.Framework;

namespace Mutanimalz.Earthquakes
{
    public class EarthquakeY : IEarthquake
    {
        #region Properties

        /// <summary>
        /// Phase advance per millisecond; at 0.03 one full sine cycle takes about 209 ms.
        /// </summary>
        private float _speed = 0.03f;

        public bool IsStoppedX
        {
            get { return _isStoppedX; }
        }

        public bool IsFinished
        {
            get { return _isFinished; }
        }

        #endregion

        public EarthquakeY(float amount)
        {
            _timer = 0f;
            _amount = amount;
            _isFinished = false;
        }

        public EarthquakeY(float amount, float duration, float speed)
        {
            _timer = 0f;
            _amount = amount;
            _isFinished = false;
            _duration = duration;
            _speed = speed;
        }

        public Matrix Matrix
        {
            get { return Matrix.CreateTranslation(_translation); }
        }

        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (!_isFinished)
            {
                _timer += _speed * dt;

                // With the one-argument constructor the duration is 0, so decay starts at once: an
                // amount of 10 lasts 500 ms.
                if (_duration > 0)
                    _duration -= dt;
                else
                    _amount -= 0.02f * dt;
                
                if (_amount > 0)
                {
                    // The offset is truncated to whole pixels.
                    _translation.Y = (int)(Math.Sin(_timer) * _amount);
                }
                else
                    _isFinished = true;
            }
        }

        private Vector3 _translation;
        private float _timer;
        private float _amount;
        private bool _isStoppedX = true;
        /// <summary>
        /// Starts true, but both constructors set it to false.
        /// </summary>
        private bool _isFinished = true;
        private float _duration;
    }
}
