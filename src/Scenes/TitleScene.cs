/*
 * Runs the title menu. A storyboard plays the background, and four menu items indexed 1 to 4 sit
 * in a physics simulator with downward gravity that steps only once the storyboard's frame time
 * passes 15. The constructor builds the items. LoadContent labels them, sets their floors and
 * loads the storyboard. Initialize restarts the storyboard and puts each item back at its floor
 * with two bounces, so LoadContent must come first. Update fades the items with the title's alpha,
 * moves the selection with wrap-around and changes scene on Enter.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.SceneFramework;
using Bismuth.Framework.Storyboarding;
using Bismuth.Framework.Physics;
using Mutanimalz.GameObjects;
using Mutanimalz.ParticleEffects;
using Mutanimalz.SceneTransitions;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Particles;
using Mutanimalz.Inventories;
using Mutanimalz.Audio;
using Bismuth.Framework;
using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Mutanimalz.Statistics;

namespace Mutanimalz.Scenes
{
    public class TitleScene : GameScene
    {
        /// <summary>
        /// Update and Draw both walk this list, so its order is the order the items are drawn in.
        /// </summary>
        readonly List<MenuItem> _menuItems = new List<MenuItem>();
        /// <summary>
        /// Gravity of 0.2 along +Y, which is downward in screen coordinates.
        /// </summary>
        readonly PhysicsSimulator _physicsSimulator = new PhysicsSimulator(new Vector2(0f, 0.2f));
        public MutanimalzGame Game
        {
            get;
            private set;
        }
        public MenuInput Input
        {
            get;
            private set;
        }
        MenuItem _startGameMenuItem;
        MenuItem _instructionsMenuItem;
        MenuItem _creditsMenuItem;
        MenuItem _exitMenuItem;
        Storyboard _titleBackground;
        /// <summary>
        /// One-based, to match each item's SelectionIndex; it starts on Start Game.
        /// </summary>
        int _selectedMenuIndex;
        SoundElement Music_Theme;
        /// <summary>
        /// Found in the storyboard's first visual; its alpha sets the menu's opacity on every
        /// update.
        /// </summary>
        IGameVisual _title;
        GameStatistics _statistics;

        public TitleScene(MutanimalzGame game)
            : base(game.SceneManager)
        {
            Game = game;
            _statistics = new GameStatistics(game);
            _selectedMenuIndex = 1;
            _startGameMenuItem = new MenuItem(Game, 1, -40f);
            _instructionsMenuItem = new MenuItem(Game, 2, -40f);
            _creditsMenuItem = new MenuItem(Game, 3, -40f);
            _exitMenuItem = new MenuItem(Game, 4, -40f);
            _menuItems.Add(_startGameMenuItem);
            _menuItems.Add(_instructionsMenuItem);
            _menuItems.Add(_creditsMenuItem);
            _menuItems.Add(_exitMenuItem);
        }

        public override void LoadContent()
        {
            Music_Theme = Game.SoundManager.GetElement("Music_Theme");
            Input = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");
            _startGameMenuItem.Text = "Start Game";
            // Each floor matches that item's start position in Initialize, with a wider gap above
            // Exit (240 to 290).
            _startGameMenuItem.Floor = 180f;
            _physicsSimulator.Add(_startGameMenuItem);
            _instructionsMenuItem.Text = "Instructions";
            _instructionsMenuItem.Floor = 210f;
            _physicsSimulator.Add(_instructionsMenuItem);
            _creditsMenuItem.Text = "Credits";
            _creditsMenuItem.Floor = 240f;
            _physicsSimulator.Add(_creditsMenuItem);
            _exitMenuItem.Text = "Exit";
            _exitMenuItem.Floor = 290f;
            _physicsSimulator.Add(_exitMenuItem);
            _titleBackground = Game.XmlContent.Load<Storyboard>("Storyboards/TitleBackground", "ZoomOut");
            _titleBackground.Initialize();
            // Visuals[0] must hold a visual named Title, because every update reads its colour.
            _title = _titleBackground.Visuals[0].Find("Title");
        }

        public override void Initialize()
        {
            // Reset, Play and UpdateFrame(0) put the storyboard on its first frame before the next
            // Draw.
            _titleBackground.Reset();
            _titleBackground.Play();
            _titleBackground.UpdateFrame(0f);
            _startGameMenuItem.Position = new Vector2(320f, 180f);
            // Each item starts on its own floor with a bounce count of 2 at every initialisation.
            _startGameMenuItem.BounceCount = 2;
            _instructionsMenuItem.Position = new Vector2(320f, 210f);
            _instructionsMenuItem.BounceCount = 2;
            _creditsMenuItem.Position = new Vector2(320f, 240f);
            _creditsMenuItem.BounceCount = 2;
            _exitMenuItem.Position = new Vector2(320f, 290f);
            _exitMenuItem.BounceCount = 2;
        }

        /// <summary>
        /// Refreshes the storyboard and the menu items the way Update does, but with no physics
        /// step or input handling.
        /// </summary>
        public void UpdateStoryboard(GameTime gameTime)
        {
            _titleBackground.Update(gameTime);
            foreach (MenuItem current in _menuItems)
            {
                current.IsSelected = (current.SelectionIndex == _selectedMenuIndex);
                current.Update(gameTime);
                // Alpha 255 gives opacity 1 and 128 gives about 0.5, so the items fade with the
                // title.
                current.Opacity = _title.Color.A / 255f;
            }

        }
        public override void Update(GameTime gameTime)
        {
            _titleBackground.Update(gameTime);

            // Until the frame time passes 15 the simulator is not stepped, so the items stay at
            // their start positions.
            if (_titleBackground.FrameTime > 15f)
            {
                _physicsSimulator.Update(gameTime);
            }
            foreach (MenuItem current in _menuItems)
            {
                current.IsSelected = (current.SelectionIndex == _selectedMenuIndex);
                current.Update(gameTime);
                current.Opacity = _title.Color.A / 255f;
            }
            if (Input.Down.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Move").Play();
                _selectedMenuIndex++;
                // Going down from 4 wraps to 1.
                if (_selectedMenuIndex > 4)
                {
                    _selectedMenuIndex = 1;
                }
            }
            if (Input.Up.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Move").Play();
                _selectedMenuIndex--;
                // Going up from 1 reaches 0, which wraps to 4.
                if (_selectedMenuIndex == 0)
                {
                    _selectedMenuIndex = 4;
                }
            }
            if (Input.Enter.IsPressedOnce)
            {
                if (_selectedMenuIndex == 1)
                {
                    Game.SoundManager.GetCue("Menu_Select").Play();
                    SceneManager.ChangeScene("GameModeSelectionScene", new FadeSceneTransition(Game));
                }
                if (_selectedMenuIndex == 2)
                {
                    Game.SoundManager.GetCue("Menu_Select").Play();
                    SceneManager.ChangeScene("InstructionsScene", new FadeSceneTransition(Game));
                }
                if (_selectedMenuIndex == 3)
                {
                    Game.SoundManager.GetCue("Menu_Select").Play();
                    Game.CreditsScene.Reset();
                    SceneManager.ChangeScene("CreditsScene");
                }
                if (_selectedMenuIndex == 4)
                {
                    Game.Exit();
                }
            }

            KeyboardState keyState = Keyboard.GetState();

            if (keyState.IsKeyDown(Keys.R))
            {
                _titleBackground.Reset();
                _titleBackground.Play();
            }

            if (keyState.IsKeyDown(Keys.I))
            {
                Game.IntroScene.Initialize();
                Game.SceneManager.ChangeScene("IntroScene");
            }

        }
        public override void Draw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.Black);
            Game.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Game.Resolution.TransformMatrix);
            Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;
            // Background
            Game.SpriteBatch.Draw(TextureHelper.WhitePixel, Game.Resolution.GetVirtualBounds(), Color.White);
            // Deferred sorting draws in call order, so the menu items are drawn over the
            // storyboard visuals.
            foreach (GameVisual current in _titleBackground.Visuals)
            {
                current.Draw(Game.SpriteBatch);
            }
            foreach (MenuItem current in _menuItems)
            {
                current.Draw();
            }
            Game.SpriteBatch.End();
        }
    }
}
