/*
 * Pause menu shown over a battle, offering resume, level selection, main menu and exit. Update
 * marks the item whose SelectionIndex equals the current choice, moves the choice with Up and
 * Down, and acts on Enter or Back. Resumed is cleared at the start of every Update and set only on
 * the frame the player resumes, so the menu's owner must read it right after calling Update. Draw
 * darkens the whole screen and draws the items on top.
 */
using System.Collections.Generic;
using Bismuth.Framework.SceneFramework;
using Microsoft.Xna.Framework;
using Bismuth.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.GameObjects;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;

namespace Mutanimalz.Scenes
{
    public class BattleSceneMenu
        : GameScene
    {
        #region Members

        private MenuItem _resumeMenuItem;
        private MenuItem _exitToMenuItem;
        private MenuItem _exitToRootItem;
        private MenuItem _exitGameItem;
        private List<MenuItem> _menuItems = new List<MenuItem>();
        /// <summary>
        /// The current choice, from 1 to 4, starting on Resume; it is compared against each item's
        /// SelectionIndex.
        /// </summary>
        private int _selectedMenuIndex;

        #endregion

        #region Properties

        /// <summary>
        /// Public field read by the owner; it is true only for the Update call in which Back or
        /// Resume was chosen.
        /// </summary>
        public bool Resumed;
        public MutanimalzGame Game { get; private set; }
        public MenuInput Input { get; private set; }

        #endregion

        #region Constructors

        public BattleSceneMenu(MutanimalzGame game)
            : base(game.SceneManager)
        {
            Game = game;
            _selectedMenuIndex = 1;

            _resumeMenuItem = new MenuItem(Game, 1, -40f);
            _exitToMenuItem = new MenuItem(Game, 2, -40f);
            _exitToRootItem = new MenuItem(Game, 3, -40f);
            _exitGameItem = new MenuItem(Game, 4, -40f);

            _menuItems.Add(_resumeMenuItem);
            _menuItems.Add(_exitToMenuItem);
            _menuItems.Add(_exitToRootItem);
            _menuItems.Add(_exitGameItem);
        }

        #endregion

        #region Initialize

        public override void LoadContent()
        {
            Input = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");

            _resumeMenuItem.Text = "Resume";
            _exitToMenuItem.Text = "Select Level";
            _exitToRootItem.Text = "Main Menu";
            _exitGameItem.Text = "Exit Game";

            _resumeMenuItem.Position = new Vector2(320, 180);
            _exitToMenuItem.Position = new Vector2(320, 210);
            _exitToRootItem.Position = new Vector2(320, 240);
            // Exit Game sits 50 below Main Menu rather than 30, which sets it apart from the other
            // items.
            _exitGameItem.Position = new Vector2(320, 290);

            foreach (var menuItem in _menuItems)
            {
                menuItem.Opacity = 1f;
                // Every item is raised by 40, giving final Y values of 140, 170, 200 and 250, and
                // Floor records each final Y.
                menuItem.Position.Y -= 40f;
                menuItem.Floor = menuItem.Position.Y;
            }
        }

        #endregion

        #region Update

        public override void Update(GameTime gameTime)
        {
            Resumed = false;

            // Update menu items
            foreach (var menuItem in _menuItems)
            {
                // The selection is recomputed every frame from _selectedMenuIndex.
                menuItem.IsSelected = menuItem.SelectionIndex == _selectedMenuIndex;
                menuItem.Update(gameTime);
            }

            // Handle input
            if (Input.Down.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Move").Play();

                _selectedMenuIndex++;

                // Down wraps from the last item, 4, back to Resume, 1.
                if (_selectedMenuIndex > 4)
                {
                    _selectedMenuIndex = 1;
                }
            }

            if (Input.Up.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Move").Play();

                _selectedMenuIndex--;

                // Up wraps from 1 back to 4.
                if (_selectedMenuIndex == 0)
                {
                    _selectedMenuIndex = 4;
                }
            }

            // Back acts the same as choosing Resume.
            if (Input.Back.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Select").Play();
                Resumed = true;
            }

            if (Input.Enter.IsPressedOnce)
            {
                if (_selectedMenuIndex == 1) // Resume
                {
                    Game.SoundManager.GetCue("Menu_Select").Play();
                    Resumed = true;
                }

                if (_selectedMenuIndex == 2) // Select level
                {
                    Game.SoundManager.GetCue("Menu_Select").Play();

                    // Leaving the battle swaps the battle music for the theme and reinitializes
                    // the title scene before the fade transition.
                    Game.BattleScene.Music_Battle.Stop();
                    Game.BattleScene.Music_Theme.Play();
                    Game.TitleScene.Initialize();
                    Game.TitleScene.UpdateStoryboard(gameTime);
                    SceneManager.ChangeScene("WorldSelectionScene", new SceneTransitions.FadeSceneTransition(Game));
                }

                if (_selectedMenuIndex == 3) // Main menu
                {
                    Game.SoundManager.GetCue("Menu_Select").Play();

                    Game.BattleScene.Music_Battle.Stop();
                    Game.BattleScene.Music_Theme.Play();
                    Game.TitleScene.Initialize();
                    Game.TitleScene.UpdateStoryboard(gameTime);
                    SceneManager.ChangeScene("TitleScene", new SceneTransitions.FadeSceneTransition(Game));
                }

                if (_selectedMenuIndex == 4) // Exit game
                {
                    // Exit closes the game without playing a sound cue.
                    Game.Exit();
                }
            }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            Game.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Game.Resolution.TransformMatrix);
            Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;

            // Draw menu items
            Game.SpriteBatch.Draw(TextureHelper.WhitePixel, Game.Resolution.GetVirtualBounds(), Color.Black * 0.8f);

            // Items are drawn after an 80% black rectangle covering the virtual bounds, so the
            // battle shows dimly behind them.
            foreach (var menuItem in _menuItems)
            {
                menuItem.Draw();
            }

            Game.SpriteBatch.End();
        }

        #endregion

    }
}
