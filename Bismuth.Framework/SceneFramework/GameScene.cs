using Microsoft.Xna.Framework;

namespace Bismuth.Framework.SceneFramework
{
    /// <summary>
    /// A screen of the game, registered by name with the SceneManager, which updates and draws the
    /// current one.
    /// </summary>
    public class GameScene
    {
        public SceneManager SceneManager { get; private set; }

        public GameScene(SceneManager sceneManager)
        {
            SceneManager = sceneManager;
        }

        public virtual void LoadContent()
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }
}
