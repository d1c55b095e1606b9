/*
 * A results screen that draws game statistics over a background and leaves on Enter or Back.
 * LoadContent creates the statistics object and loads the background and the menu input.
 * Initialize then computes the statistics, so it must run after LoadContent. Update goes either to
 * replay selection or to world selection, depending on IsReplay.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.SceneFramework;
using Mutanimalz.Statistics;
using Microsoft.Xna.Framework.Content;
using Mutanimalz.SceneTransitions;
using Microsoft.Xna.Framework.Input;

namespace Mutanimalz.Scenes
{
    public class StatisticsScene : GameScene
    {
        public MutanimalzGame Game
        {
            get;
            private set;
        }
        public ClassicGameStatistics Statistics
        {
            get;
            private set;
        }
        public MenuInput Input
        {
            get;
            private set;
        }
        public Texture2D Background
        {
            get;
            set;
        }
        public bool IsReplay
        {
            get;
            set;
        }
        public StatisticsScene(MutanimalzGame game) : base(game.SceneManager)
        {
            Game = game;
        }

        public override void LoadContent()
        {
            Statistics = new ClassicGameStatistics(Game);
            Statistics.LoadContent();


            Background = Game.Content.Load<Texture2D>("Textures/Menu/Scene_Statistics");
            Input = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");
        }

        public override void Initialize()
        {
            // Runs each time the scene is initialised, so the figures are computed again for every
            // visit.
            Statistics.Compute();
        }

        public override void Update(GameTime gameTime)
        {
            if (Input.Enter.IsPressedOnce ||
                Input.Back.IsPressedOnce)
            {
                if (IsReplay)
                {
                    Game.SceneManager.ChangeScene("SelectReplayScene", new FadeSceneTransition(Game));
                    // Clearing the flag sends the next visit to world selection unless a caller
                    // sets IsReplay again.
                    IsReplay = false;
                }
                else
                {
                    // World selection is initialised before the scene change each time this screen
                    // returns to it.
                    Game.WorldSelectionScene.Initialize();
                    Game.SceneManager.ChangeScene("WorldSelectionScene", new FadeSceneTransition(Game));
                }
              
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.Black);

            // Sprites are sorted back to front by layer depth, and the resolution matrix maps
            // virtual coordinates onto the screen.
            Game.SpriteBatch.Begin(SpriteSortMode.BackToFront, null, null, null, null, null, Game.Resolution.TransformMatrix);
            Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;
            Game.SpriteBatch.Draw(Background, Vector2.Zero, Color.White);
            Statistics.Draw(Game.SpriteBatch);
            Game.SpriteBatch.End();
        }
    }
}
