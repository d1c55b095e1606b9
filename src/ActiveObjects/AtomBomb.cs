/*
 * Runs a delayed bomb. Activate arms a ten-second countdown, Update counts it down and then
 * switches into a one-second flash phase. Halfway through the flash, the base activation fires
 * once, the battle scene's earthquake gets a horizontal and a vertical shake, and a boom cue
 * plays. When the flash ends, the object deactivates itself. While flashing, Draw replaces the
 * normal drawing with a full-screen white overlay.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Mutanimalz.GameObjects;
using Mutanimalz.Scenes;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Physics;
using Mutanimalz.Earthquakes;
using Mutanimalz.GameRules;

namespace Mutanimalz.ActiveObjects
{
    public class AtomBomb : ActiveObject
    {
        private bool _isCountingDown;
        private bool _isFlashing;
        private bool _hasExploded;
        private float _counter;
        private float _flash;

        public AtomBomb(MutanimalzGame game) : base(game)
        {
        }

        public override void Activate(Actor actor)
        {
            _isCountingDown = true;
            // Milliseconds, because Update subtracts elapsed milliseconds, so this is ten seconds.
            _counter = 10000f;
            _hasExploded = false;
        }

        public override void Update(GameTime gameTime)
        {
            var elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Only a positive counter is decreased, so it stops at the first value at or below
            // zero instead of running further negative.
            if (_counter > 0f)
            {
                _counter -= elapsedTime;
            }

            if (_isCountingDown && _counter <= 0f)
            {
                _isCountingDown = false;
                _isFlashing = true;
                _flash = 0f;
            }

            if (_isFlashing)
            {
                // The elapsed milliseconds are scaled to seconds, so the flash phase lasts one
                // second; at 60 frames per second it grows by about 0.0167 a frame.
                _flash += elapsedTime * 0.001f;
                // _hasExploded makes the blast happen once per activation; Activate clears it
                // again.
                if (_flash > 0.5f && !_hasExploded)
                {
                    base.Activate(null);
                    _hasExploded = true;
                    Game.BattleScene.Earthquake.Push(new EarthquakeX(20f));
                    Game.BattleScene.Earthquake.Push(new EarthquakeY(15f));
                    Game.SoundManager.GetCue("Intro_Boom").Play();
                }

                if (_flash > 1f)
                {
                    _flash = 0f;
                    _isFlashing = false;
                    this.IsActivated = false;
                }

                // Set only inside the flashing branch, so it goes false on the frame the flash
                // ends and stays false afterwards.
                PostDraw = _isFlashing;
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            if (_isFlashing)
            {
                // The alpha follows sin(pi * _flash): 0 at the start, 1 at _flash 0.5 (the frame
                // of the blast) and back to 0 at 1, so the screen flashes white at the moment of
                // the explosion.
                Game.SpriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle(0, 0, 640, 400), Color.White * (float)Math.Sin(MathHelper.Pi * _flash));
            }
            else
            {
                base.Draw(gameTime, position);
            }
        }
    }
}
