using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Bismuth.Framework.SceneFramework
{
    /// <summary>
    /// The named scenes and the current one. While a transition runs, no scene is updated (the
    /// scene that asked for the change must not act again) and the transition draws.
    /// </summary>
    public class SceneManager
    {
        private readonly Dictionary<string, GameScene> _scenes = new Dictionary<string, GameScene>();
        private GameScene _currentScene;
        private GameScene _nextScene;
        private ISceneTransition _transition;

        /// <summary>
        /// The scenes reach the game themselves; the game is not kept.
        /// </summary>
        public SceneManager(Game game)
        {
        }

        public void AddScene(string name, GameScene scene)
        {
            _scenes.Add(name, scene);
        }

        public void RemoveScene(string name)
        {
            _scenes.Remove(name);
        }

        public void ChangeScene(string name)
        {
            _currentScene = _scenes[name];
            _transition = null;
        }

        public void ChangeScene(string name, ISceneTransition transition)
        {
            _nextScene = _scenes[name];
            _transition = transition;
            transition.Begin(_currentScene, _nextScene);
        }

        public void Update(GameTime gameTime)
        {
            if (_transition == null)
            {
                if (_currentScene != null)
                {
                    _currentScene.Update(gameTime);
                }

                return;
            }

            _transition.Update(gameTime);

            if (_transition.IsFinished)
            {
                _currentScene = _nextScene;
                _transition = null;
            }
        }

        public void Draw(GameTime gameTime)
        {
            if (_transition != null)
            {
                _transition.Draw(gameTime);
            }
            else if (_currentScene != null)
            {
                _currentScene.Draw(gameTime);
            }
        }
    }
}
