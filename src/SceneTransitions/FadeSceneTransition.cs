/*
 * Cross-fades between two scenes through a solid color. Begin arms a countdown and Update ticks it
 * once per call. Draw shows the outgoing scene during the first half and the incoming scene during
 * the second, with a color overlay on top. IsFinished turns true once the counter drops below
 * zero.
 */
using System;
using Bismuth.Framework.SceneFramework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Mutanimalz.SceneTransitions
{
    public class FadeSceneTransition : ISceneTransition
    {
        #region Properties
        public MutanimalzGame Game
        {
            get;
            private set;
        }
        public Color Color
        {
            get;
            set;
        }
        /// <summary>
        /// Counted in Update calls, not seconds; the counter ignores elapsed time.
        /// </summary>
        public float SceneChangeTime = 50f;

        public bool IsFinished
        {
            get;
            private set;
        }
        #endregion

        #region Fields
        public float SceneChangeCounter;
        private Texture2D _pixelTexture;
        private GameScene _currentScene;
        private GameScene _nextScene;
        #endregion

        #region Constructor
        public FadeSceneTransition(MutanimalzGame game)
        {
            Game = game;
            // A 1x1 white pixel, tinted by Color and stretched over the screen to form the
            // overlay.
            _pixelTexture = new Texture2D(Game.GraphicsDevice, 1, 1);
            _pixelTexture.SetData<Color>(new Color[] { Color.White });
            Color = Color.Black;
        }
        public FadeSceneTransition(MutanimalzGame game, Color color) : this(game)
        {
            Color = color;
        }
        public FadeSceneTransition(MutanimalzGame game, Color color, float sceneChangeTime) : this(game)
        {
            Color = color;
            SceneChangeTime = sceneChangeTime;
        }
        
        #endregion

        #region Methods
        public void Begin(GameScene currentScene, GameScene nextScene)
        {
            // Begin must run before Update and Draw. It resets the counter and IsFinished, so the
            // same instance can run again.
            SceneChangeCounter = SceneChangeTime;
            IsFinished = false;
            _currentScene = currentScene;
            _nextScene = nextScene;
        }
        
        public void Update(GameTime gameTime)
        {
            // With the default of 50, the counter reaches -1 and IsFinished is set on the 51st
            // Update after Begin.
            SceneChangeCounter--;
            if (SceneChangeCounter < 0f)
            {
                IsFinished = true;
            }
        }

        public void Draw(GameTime gameTime)
        {
            float half = SceneChangeTime / 2f;
            // At exactly half, the screen is cleared to black instead of drawing either scene,
            // under the fully opaque overlay. A null current scene also draws black.
            if (SceneChangeCounter > half)
            {
                if (_currentScene != null)
                {
                    _currentScene.Draw(gameTime);
                }
                else
                {
                    Game.GraphicsDevice.Clear(Color.Black);
                }
            }
            else if (SceneChangeCounter < half)
            {
                _nextScene.Draw(gameTime);
            }
            else
            {
                Game.GraphicsDevice.Clear(Color.Black);
            }

            Game.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Game.Resolution.TransformMatrix);
            // Overlay alpha follows sin(pi * counter / time): 0 at both ends and 1 at the
            // midpoint, e.g. 50 steps give full cover at counter 25. The 1280x800 rectangle more
            // than covers the 640x400 virtual screen scaled by the transform.
            Game.SpriteBatch.Draw(_pixelTexture, new Rectangle(0, 0, 1280, 800), null, Color * (float)Math.Sin(Math.PI * SceneChangeCounter / SceneChangeTime));
            Game.SpriteBatch.End();
        }
        #endregion        
    }
}
