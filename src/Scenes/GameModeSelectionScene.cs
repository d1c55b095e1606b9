/*
 * Lists the game modes read from the "GameRules" XML entries. Up and Down move the selection, with
 * wrap-around. The selected mode's picture and description are shown below the list. Enter leads
 * either to the replay browser or to world selection, and Back leads to the title scene. The
 * construction order matters: the constructor creates the rules, Initialize places the rows, and
 * LoadContent loads the content for each rules object and the pictures.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.SceneFramework;
using Mutanimalz.GameRules;
using System;
using System.Linq;

namespace Mutanimalz.Scenes
{
    /// <summary>
    /// A single menu row. Its label is the rules' Name, and Position is the centre of the row.
    /// </summary>
    public class GameModeMenuItem
    {
        public Vector2 Position;
        public IGameRules GameRules;
        public string Text { get { return GameRules.Name; } }
    }

    public class GameModeSelectionScene : GameScene
    {
        private GameModeMenuItem[] _menuItems;
        private int _selectedMenuIndex;
        private Texture2D _backTexture;

          public MutanimalzGame Game { get; private set; }
          public MenuInput Input { get; private set; }
          
          /// <summary>
          /// Returns the rules of the highlighted row. _selectedMenuIndex is kept within the bounds
          /// of _menuItems by the wrap-around in Update.
          /// </summary>
          public IGameRules SelectedGameRules
          {
              get { return _menuItems[_selectedMenuIndex].GameRules; }
          }

        public GameModeSelectionScene(MutanimalzGame game)
            : base(game.SceneManager)
        {
            Game = game;

            GameRulesInfo[] gameRules = Game.XmlContent.LoadAll<GameRulesInfo>("GameRules");
            // Creates one rules object per XML entry, in load order, which is also the display
            // order.
            _menuItems = gameRules.Select(r => new GameModeMenuItem() { GameRules = r.Create(Game) }).ToArray();
        }

        public override void LoadContent()
        {
            Input = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");
            Background = Game.Content.Load<Texture2D>("Textures/Menu/Scene_GameModes");
            _backTexture = Game.Content.Load<Texture2D>("Textures/Menu/B");

            for (int i = 0; i < _menuItems.Length; i++)
                _menuItems[i].GameRules.LoadContent();

            // Always loads all nine pictures, GameModePicture0 through GameModePicture8, whatever
            // the number of modes.
            for (int i = 0; i < _gameModePictures.Length; i++)
                _gameModePictures[i] = Game.Content.Load<Texture2D>("Textures/Menu/GameModePicture"+i);
        }

        public override void Initialize()
        {
            for (int i = 0; i < _menuItems.Length; i++)
                _menuItems[i].Position = new Vector2(320, 83 + i * 20);
        }

        public override void Update(GameTime gameTime)
        {
            foreach (var item in _menuItems)
            {                
                //do nothing
            }

            // Moving past either end wraps around. For example, Down on the last of five items
            // selects index 0, and Up on index 0 selects index 4.
            if (Input.Down.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Move").Play();
                _selectedMenuIndex++;
                if (_selectedMenuIndex >= _menuItems.Length)
                    _selectedMenuIndex = 0;
            }
            if (Input.Up.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Move").Play();
                _selectedMenuIndex--;
                if (_selectedMenuIndex < 0)
                    _selectedMenuIndex = _menuItems.Length - 1;
            }
            if (Input.Enter.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Select").Play();
                // Modes are told apart by their display name. The "Replays" entry refreshes the
                // replay list before the switch so it reflects the current files.
                if (_menuItems[_selectedMenuIndex].Text == "Replays")
                {
                    Game.SelectReplayScene.Initialize();
                    SceneManager.ChangeScene("SelectReplayScene", new Mutanimalz.SceneTransitions.FadeSceneTransition(Game));
                }
                else
                {
                    SceneManager.ChangeScene("WorldSelectionScene", new Mutanimalz.SceneTransitions.FadeSceneTransition(Game));
                }
            }
            if (Input.Back.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Back").Play();
                SceneManager.ChangeScene("TitleScene", new Mutanimalz.SceneTransitions.FadeSceneTransition(Game));
            }
        }

        public Texture2D Background { get; private set; }

        /// <summary>
        /// Draw indexes this array by the selected menu index, so it relies on there being no more
        /// than nine menu items.
        /// </summary>
        private Texture2D[] _gameModePictures = new Texture2D[9];
        public override void Draw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.Black);

            Game.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Game.Resolution.TransformMatrix);
            Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;

            Game.SpriteBatch.Draw(Background, Vector2.Zero, Color.Wheat);

            string text = string.Format("SELECT GAME MODE");
            Vector2 textSize = Game.StoneFont.MeasureString(text);
            Vector2 textPos = new Vector2((640f - textSize.X) * 0.5f, 20);
            Color shadowColor = Color.Black;
            shadowColor.A = 128;
            // Four half-transparent black copies are drawn first at small offsets, with one at
            // (5,5) giving a drop shadow. The white text is drawn on top of them.
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPos + new Vector2(-1), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPos + new Vector2(1, -1), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPos + new Vector2(-1, 1), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPos + new Vector2(5), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPos, Color.White);

            foreach(var item in _menuItems)
            {
                DrawMenuItem(item);
            }


            Game.SpriteBatch.Draw(_gameModePictures[_selectedMenuIndex], new Vector2(164, 294), Color.White);
            // The description is upper-cased before splitting, so both "[BR]" and "[br]" break
            // lines. Each part becomes a row 10 pixels apart, starting at y 280.
            string[] descriptionLines = SelectedGameRules.Info.Description.ToUpper().Split(new string[] { "[BR]" }, StringSplitOptions.None);
            int pictureWidth = _gameModePictures[_selectedMenuIndex].Width;
            for (int i = 0; i < descriptionLines.Length; i++)
            {
                // The text starts 8 pixels right of the picture. For example, a 100-pixel-wide
                // picture places the text at x 272.
                Game.SpriteBatch.DrawString(Game.PointFont, descriptionLines[i], new Vector2(164+pictureWidth+ 8, 280 + 10 * i), Color.YellowGreen);
            }


            


            //back arrow
            Game.SpriteBatch.Draw(_backTexture, new Vector2(20, 364), Color.White);
            Game.SpriteBatch.DrawString(Game.PointFont, "BACK", new Vector2(84, 370), Color.White);

            Game.SpriteBatch.End();
        }

        private void DrawMenuItem(GameModeMenuItem menuItem)
        {
            string text = menuItem.Text.ToUpper();
            Vector2 textSize = Game.PointFont.MeasureString(text);
            Vector2 pos = menuItem.Position - textSize * 0.5f;
            // The comparison is by reference, so exactly the row at _selectedMenuIndex is drawn in
            // white.
            Color color = menuItem == _menuItems[_selectedMenuIndex] ? Color.White : Color.YellowGreen;
            Game.SpriteBatch.DrawString(Game.PointFont, text, pos, color);
        }
    }
}
