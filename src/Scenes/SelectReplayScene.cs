using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Tweening;
using Bismuth.Framework.SceneFramework;
using Bismuth.Framework.Content;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mutanimalz.Recording;


namespace Mutanimalz.Scenes
{
    /// <summary>
    /// Position is set per item but drawing recomputes rows from the item's list index.
    /// </summary>
    public class ReplayMenuItem
    {
        public Vector2 Position;
        public string Text;
        public string Filename;
        public GameReplayInfo Info;
        public Texture2D Preview;
    }

    public class SelectReplayScene : GameScene
    {
          public MutanimalzGame Game { get; private set; }
          public MenuInput Input { get; private set; }
        private List<ReplayMenuItem> _menuItems = new List<ReplayMenuItem>();
          private int _selectedMenuIndex;
          private Texture2D _backTexture;
          private Texture2D _frameTexture;
          private SpriteFont _stoneFont;
          private SpriteFont _pointFont;

        public SelectReplayScene(MutanimalzGame game) : base(game.SceneManager)
        {
            Game = game;
        }

        public override void LoadContent()
        {
            Input = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");
            Background = Game.Content.Load<Texture2D>("Textures/Menu/Scene_Replays");
            _frameTexture = Game.Content.Load<Texture2D>("Textures/Menu/ScreenshotFrame");
            _backTexture = Game.Content.Load<Texture2D>("Textures/Menu/B");
            
            _stoneFont = Game.Content.Load<SpriteFont>("Fonts/StoneFont");
            _pointFont = Game.Content.Load<SpriteFont>("Fonts/PointFont");
            
            
        }

        /// <summary>
        /// Rebuilds the list from files in the "GameReplays" folder, relative to the working
        /// directory, creating the folder when absent.
        /// </summary>
        public void Initialize()
        {
            // initialize file system storage for game replays

            _menuItems.Clear();

            if (!Directory.Exists("GameReplays"))
                Directory.CreateDirectory("GameReplays");

            var files = Directory.GetFiles("GameReplays");
            for (int i = 0; i < files.Length; i++)
            {
                var file = files[i];

                // Each file takes an 83-pixel row; the full path is kept both as the label source
                // and the file to open.
                _menuItems.Add(new ReplayMenuItem()
                {
                    Position = new Vector2(20, 80 + i * 83),
                    Text = file,
                    Filename = file,
                    Info = new GameReplayInfo() { Filename = file }
                });
            }

            // After a delete the selection is pulled back onto the last remaining entry, or 0 when
            // none remain.
            if (_selectedMenuIndex >= _menuItems.Count)
                _selectedMenuIndex = Math.Max(0, _menuItems.Count - 1);
        }

        public override void Update(GameTime gameTime)
        {
            var elapsed = gameTime.ElapsedGameTime.TotalMilliseconds;
            
            
            // With no replays the scene leaves for the title at once, so the empty-list message in
            // Draw is seldom seen.
            if (_menuItems.Count == 0)
            {
                Game.SceneManager.ChangeScene("TitleScene");
                return;
            }

            if (Input.Down.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Move").Play();
                _selectedMenuIndex++;
                if (_selectedMenuIndex >= _menuItems.Count)
                    _selectedMenuIndex = 0;
            }

            if (Input.Up.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Move").Play();
                _selectedMenuIndex--;
                if (_selectedMenuIndex < 0)
                    _selectedMenuIndex = _menuItems.Count-1;
            }

            if (Input.Enter.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Select").Play();
                // The chosen item is handed to LoadReplayScene before switching so it knows which
                // file to load.
                Game.LoadReplayScene.SelectedMenuItem = _menuItems[_selectedMenuIndex];
                Game.SceneManager.ChangeScene("LoadReplayScene", new Mutanimalz.SceneTransitions.FadeSceneTransition(Game));
            }

            if (Input.Delete.IsPressedOnce)
            {
                // Deleting rebuilds the list right away; the else keeps Back from acting in the
                // same frame.
                File.Delete(_menuItems[_selectedMenuIndex].Filename);
                Initialize();
            }
            else if (Input.Back.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Back").Play();
                Game.SceneManager.ChangeScene("GameModeSelectionScene", new Mutanimalz.SceneTransitions.FadeSceneTransition(Game));
            }
        }

        public Texture2D Background { get; private set; }

        public override void Draw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.Black);

            Game.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Game.Resolution.TransformMatrix);
            Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;
            Game.SpriteBatch.Draw(Background, Vector2.Zero, Color.Wheat);

            string text = string.Format("REPLAY LIST");
            Vector2 textSize = Game.StoneFont.MeasureString(text);
            Vector2 textPos = new Vector2((640f - textSize.X) * 0.5f, 20);
            Color shadowColor = Color.Black;
            shadowColor.A = 128;
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPos + new Vector2(-1), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPos + new Vector2(1, -1), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPos + new Vector2(-1, 1), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPos + new Vector2(5), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPos, Color.White);
            
            if (_menuItems.Count == 0)
            {
                var t = "NO REPLAYS FOUND.";
                var s = Game.PointFont.MeasureString(t);
                Game.SpriteBatch.DrawString(Game.PointFont, t, new Vector2(320-s.X*0.5f, 120), Color.YellowGreen);
            }

            foreach (var item in _menuItems)
                DrawMenuItem(item);


            // The preview comes from the round buffer, not from the selected item's Preview field.
            var preview = Game.RoundManager.RoundBuffer.Preview;

            // Drawn before the frame texture so the frame overlaps its edges; it sits 20 pixels
            // below the frame top.
            Game.SpriteBatch.Draw(preview, new Vector2(151, 80 + 20), Color.White);
            Game.SpriteBatch.Draw(_frameTexture, new Vector2(151, 80), Color.White);

            //back arrow
            Game.SpriteBatch.Draw(_backTexture, new Vector2(20, 364), Color.White);
            Game.SpriteBatch.DrawString(Game.PointFont, "BACK", new Vector2(84, 370), Color.White);

            Game.SpriteBatch.End();
        }

        private void DrawMenuItem(ReplayMenuItem menuItem)
        {
            // File names carry fields split by "___": date, local player, remote player, game
            // mode, result.
            string t = Path.GetFileNameWithoutExtension(menuItem.Text.ToUpper());
            string[] split = t.Split(new string[] { "___" }, StringSplitOptions.None);
            // Files not matching that pattern take a list slot but draw nothing.
            if (split.Length < 5)
            {
                return;
            }
            /*
             [0] Date
             [1] localplayer name
             [2] remote player name
             [3] gamemode name
             [4] gameresult
             */
   
            Vector2 textSize = _stoneFont.MeasureString(split[0]);
            Vector2 pos = menuItem.Position - textSize * 0.5f;
            Color color = menuItem == _menuItems[_selectedMenuIndex] ? Color.Tomato : Color.Black;
            color = Color.YellowGreen;
            Color color2 = Color.White;
            Color color3 = Color.White;
            // Rows are placed from the item's list index at 83 pixels apart, and only date and
            // player names are shown.
            Game.SpriteBatch.DrawString(_stoneFont, "REPLAY:", new Vector2(20, 40 + 83 * _menuItems.IndexOf(menuItem)), color);
            Game.SpriteBatch.DrawString(_pointFont, split[0], new Vector2(20, 24 + 40 + 83 * _menuItems.IndexOf(menuItem)), color2);
            Game.SpriteBatch.DrawString(_pointFont, split[1], new Vector2(20, 10 + 34 + 40 + 83 * _menuItems.IndexOf(menuItem)), color3);
            Game.SpriteBatch.DrawString(_pointFont, split[2], new Vector2(20, 10 + 34 + 10 + 40 + 83 * _menuItems.IndexOf(menuItem)), color2);
        }
    }
}
