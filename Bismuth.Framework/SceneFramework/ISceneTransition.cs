using Microsoft.Xna.Framework;

namespace Bismuth.Framework.SceneFramework
{
    /// <summary>
    /// Takes over updating and drawing from Begin until IsFinished, drawing the current and the
    /// next scene as it likes; the SceneManager then makes the next scene current.
    /// </summary>
    public interface ISceneTransition
    {
        bool IsFinished { get; }

        void Begin(GameScene currentScene, GameScene nextScene);

        void Update(GameTime gameTime);

        void Draw(GameTime gameTime);
    }
}
