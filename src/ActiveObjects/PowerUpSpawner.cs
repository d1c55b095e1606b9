/*
 * Spawns one power-up at a time on a repeating timer. The constructor loads four power-up
 * templates. Update counts the timer down only while no power-up is out. When it runs out, Update
 * clones a random template and places it 20 units above either a random actor whose Tag matches
 * TargetTag or the spawner itself, then adds it to World and restarts the timer. The spawned
 * power-up keeps a reference back to the spawner; once that reference becomes null the spawner
 * lets go of it and starts counting again. ParseParameters can replace Cooldown from a
 * semicolon-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mutanimalz.GameObjects;
using Microsoft.Xna.Framework;
using Mutanimalz.Inventories;
using Mutanimalz.Inventories.PowerUps;
using System.Xml.Serialization;
using System.Globalization;

namespace Mutanimalz.ActiveObjects
{
    public class PowerUpSpawner : ActiveObject
    {
        #region Private

        /// <summary>
        /// Milliseconds left before the next spawn; it only falls while _currentPowerUp is null.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Templates loaded once in the constructor and cloned on every spawn.
        /// </summary>
        private PowerUp[] _powerUps;
        /// <summary>
        /// The power-up this spawner has put into the world, or null when none is out.
        /// </summary>
        private PowerUp _currentPowerUp;

        /// <summary>
        /// Scratch list that is filled and cleared within a single spawn.
        /// </summary>
        private List<ActiveObject> _spawnPoints = new List<ActiveObject>();

        #endregion

        #region Constructor

        public PowerUpSpawner(MutanimalzGame game)
            : base(game)
        {
            _powerUps = new PowerUp[4];
            _powerUps[0] = new SpeedPowerUp(game);
            _powerUps[0].LoadContent();

            _powerUps[1] = new HealingPowerUp(game);
            _powerUps[1].LoadContent();

            _powerUps[2] = new BerserkerPowerUp(game);
            _powerUps[2].LoadContent();

            _powerUps[3] = new ShieldPowerUp(game);
            _powerUps[3].LoadContent();

            // 5 × 12 × 1000 = 60000 ms. Because the timer starts full, the first spawn comes one
            // whole cooldown after creation.
            Cooldown = 5 * 12 * 1000;
            _timer = Cooldown;
        }

        #endregion

        #region Properties

        public float Cooldown { get; set; }

        #endregion

        #region Methods

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (_currentPowerUp == null)
            {
                // The timer stops at zero or just below it and is not pushed further down while
                // waiting.
                if (_timer > 0)
                {
                    _timer -= elapsedTime;
                }

                if (_timer <= 0)
                {
                    // Picks which of the four templates to clone.
                    int i = Randomizer.GetInt(0, _powerUps.Length);

                    _currentPowerUp = (PowerUp)_powerUps[i].Clone();

                    // The else-if branch below watches this reference and drops the power-up once
                    // it becomes null.
                    _currentPowerUp.PowerUpSpawner = this;

                    if (!string.IsNullOrEmpty(TargetTag))
                    {
                        foreach (Actor actor in World.Actors)
                        {
                            ActiveObject activeObject = actor as ActiveObject;

                            if (activeObject != null && activeObject.Tag == TargetTag)
                                _spawnPoints.Add(activeObject);
                        }

                        int j = Randomizer.GetInt(0, _spawnPoints.Count);

                        // Negative Y places the power-up 20 units above the chosen marker.
                        _currentPowerUp.Position = _spawnPoints[j].Position + new Vector2(0, -20);

                        _spawnPoints.Clear();
                    }
                    else
                    {
                        _currentPowerUp.Position = Position + new Vector2(0, -20);
                    }

                    World.Add(_currentPowerUp);

                    // The restarted timer only starts falling after the current power-up has been
                    // released.
                    _timer = Cooldown;
                }
            }
            else if (_currentPowerUp.PowerUpSpawner == null)
            {
                // Forgetting the power-up lets the countdown resume on the next frame.
                _currentPowerUp = null;
            }
        }

        public override void ParseParameters(string parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                string[] values = parameters.Split(';');
                // Only the first field is read. Invariant culture makes "30000.5" parse the same
                // in every locale, and resetting _timer makes the new cooldown apply to the very
                // next spawn.
                Cooldown = float.Parse(values[0], CultureInfo.InvariantCulture);
                _timer = Cooldown;
            }
        }

        #endregion
    }
}
