/*
 * Lists saved replay files newest first and shows details for the selected replay. Enter starts
 * playback in the battle scene, Delete removes the file, and Back returns to game mode selection.
 * Initialize rebuilds the list from disk and must run before the list is shown. The game mode
 * scene calls it before switching here, and Update calls it again after a delete. LoadContent
 * provides the input, textures and theme music that Update and Draw use.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.SceneFramework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mutanimalz.Recording;
using Bismuth.Framework.Input;
using Microsoft.Xna.Framework.Input;
using Mutanimalz.SceneTransitions;
using Mutanimalz.Audio;
using System.Globalization;
using System.Reflection;


namespace Mutanimalz.Scenes
{
    /// <summary>
    /// One listed replay: Position is the centre of its text row, Info the header read from
    /// Filename, Preview the picture of its map.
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
        private int _selectedMenuIndex;
        private List<ReplayMenuItem> _menuItems = new List<ReplayMenuItem>();

        private Texture2D _backTexture;
        private Texture2D[] _gameModePictures = new Texture2D[7];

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

        public Texture2D Background
        {
            get;
            private set;
        }

        /// <summary>
        /// Fetched in LoadContent. Update fades it out when a replay starts.
        /// </summary>
        public SoundElement Music_Theme;

        public SelectReplayScene(MutanimalzGame game)
            : base(game.SceneManager)
        {
            Game = game;
        }


        public override void LoadContent()
        {
            Input = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");
            Background = Game.Content.Load<Texture2D>("Textures/Menu/Scene_GameModes");
            _backTexture = Game.Content.Load<Texture2D>("Textures/Menu/B");

            Music_Theme = Game.SoundManager.GetElement("Music_Theme");
        }

        /// <summary>
        /// Rebuilds the list from the replay files, creating the folder when absent; Update calls it
        /// again after a delete.
        /// </summary>
        public override void Initialize()
        {
            _menuItems.Clear();

            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            string replaysDirectory = Path.Combine(directory, "Replays");
            // initialize file system storage for game replays
            // The folder is created up front so the file listing below never throws on a first
            // run.
            if (Directory.Exists(replaysDirectory) == false)
            {
                Directory.CreateDirectory(replaysDirectory);
            }

            // Only files with the .mutreplay extension are listed, sorted by last write time,
            // newest first.
            FileInfo[] files = new DirectoryInfo(replaysDirectory).GetFiles("*.mutreplay").OrderByDescending(f => f.LastWriteTime).ToArray();

            int menuIndex = 0;
            for (int i = 0; i < files.Length; i++)
            {
                string name = Path.GetFileNameWithoutExtension(files[i].FullName);

                DateTime date;
                // The file name must be exactly a timestamp in yyyyMMddHHmmss form. Any other name
                // is skipped without an entry.
                if (DateTime.TryParseExact(name, "yyyyMMddHHmmss", null, DateTimeStyles.None, out date) == true)
                {
                    try
                    {
                        // A file that cannot be opened or read, or a missing map info, title or
                        // preview texture, throws here, and the catch drops that replay from the
                        // list.
                        GameReplayInfo replayInfo = ReadData(files[i].FullName);
                        _menuItems.Add(new ReplayMenuItem()
                        {
                            Text = date + " " + replayInfo.MapInfo.Title,
                            Position = new Vector2(320.0f, 86 + menuIndex * 14),
                            Filename = files[i].FullName,
                            Info = replayInfo,
                            Preview = Game.Content.Load<Texture2D>(replayInfo.MapInfo.Preview)
                        });
                        menuIndex++;
                    }
                    catch
                    {

                    }

                }

            }

            // Keeps the selection valid after the list shrinks. For example, with three replays
            // and index 2, deleting one leaves two and moves the index to 1. An empty list gives
            // index 0.
            if (_selectedMenuIndex >= _menuItems.Count)
                _selectedMenuIndex = Math.Max(0, _menuItems.Count - 1);
        }

        private GameReplayInfo ReadData(String replayFile)
        {
            // Read file
            String[] lines = new String[18];
            using (StreamReader sr = new StreamReader(replayFile))
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    lines[i] = sr.ReadLine();
                }
            }

            GameReplayInfo replayInfo = new GameReplayInfo();
            replayInfo.Read(lines, Game);

            return replayInfo;
        }

        public override void Update(GameTime gameTime)
        {
            // Navigation, playback and delete only work when at least one replay is listed. Back
            // works in either case.
            if (_menuItems.Count > 0)
            {
                if (Input.Down.IsPressedOnce == true)
                {
                    Game.SoundManager.GetCue("Menu_Move").Play();
                    _selectedMenuIndex++;
                    if (_selectedMenuIndex >= _menuItems.Count)
                        _selectedMenuIndex = 0;
                }
                if (Input.Up.IsPressedOnce == true)
                {
                    Game.SoundManager.GetCue("Menu_Move").Play();
                    _selectedMenuIndex--;
                    if (_selectedMenuIndex < 0)
                        _selectedMenuIndex = _menuItems.Count - 1;
                }
                if (Input.Enter.IsPressedOnce == true)
                {
                    Game.SoundManager.GetCue("Menu_Select").Play();

                    Music_Theme.FadeOut(1500);
                    ReplayMenuItem selectedItem = _menuItems[_selectedMenuIndex];

                    // The replay's header and file path are handed to the game to load the map
                    // before the scene switch. IsReplay is set so the statistics scene knows this
                    // match is a replay.
                    Game.LoadReplayWorldMap(selectedItem.Info, selectedItem.Filename);

                    Game.StatisticsScene.IsReplay = true;

                    SceneManager.ChangeScene("BattleScene", new FadeSceneTransition(Game));
                }
                else if (Input.Delete.IsPressedOnce)
                {
                    // Deleting rebuilds the list right away; the return keeps Back from acting in the
                    // same frame.
                    File.Delete(_menuItems[_selectedMenuIndex].Filename);
                    Initialize();
                    return;
                }
            }
            if (Input.Back.IsPressedOnce == true)
            {
                Game.SoundManager.GetCue("Menu_Back").Play();
                // Clears the replay flag so later matches are not treated as replays.
                Game.StatisticsScene.IsReplay = false;
                SceneManager.ChangeScene("GameModeSelectionScene", new FadeSceneTransition(Game));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.Black);
            Game.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Game.Resolution.TransformMatrix);
            Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;

            Game.SpriteBatch.Draw(Background, Vector2.Zero, Color.Wheat);

            string text = "SELECT REPLAY";
            Vector2 textSize = Game.StoneFont.MeasureString(text);
            Vector2 textPosition = new Vector2((640.0f - textSize.X) * 0.5f, 20.0f);
            Color shadowColor = Color.Black; shadowColor.A = 128;
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPosition + new Vector2(-1.0f, -1.0f), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPosition + new Vector2(1.0f, -1.0f), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPosition + new Vector2(-1.0f, 1.0f), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPosition + new Vector2(5, 5), shadowColor);
            Game.SpriteBatch.DrawString(Game.StoneFont, text, textPosition, Color.White);

            if (_menuItems.Count == 0)
            {
                var message = "NO REPLAYS FOUND.";
                var messageSize = Game.PointFont.MeasureString(message);
                Game.SpriteBatch.DrawString(Game.PointFont, message, new Vector2(320-messageSize.X*0.5f, 120), Color.YellowGreen);
            }

            foreach (ReplayMenuItem replayMenuItem in _menuItems)
            {
                DrawMenuItem(replayMenuItem);
            }
            if (_menuItems.Count > 0)
            {

                // Safe to index because Initialize clamps _selectedMenuIndex whenever the list is
                // rebuilt.
                ReplayMenuItem replayMenuItem = _menuItems[_selectedMenuIndex];

                // The map preview is drawn at (160,285). The detail lines go to its right,
                // starting at (290,285) and 14 pixels apart.
                Game.SpriteBatch.Draw(replayMenuItem.Preview, new Vector2(160.0f, 285.0f), Color.White);

                Color detailColor = Color.GreenYellow;
                Vector2 position = new Vector2(290.0f, 285.0f);
                Game.SpriteBatch.DrawString(Game.PointFont, "TITLE: " + replayMenuItem.Info.MapInfo.Title.ToUpper(), position, detailColor);
                position.Y += 14.0f;
                Game.SpriteBatch.DrawString(Game.PointFont, "MODE: " + replayMenuItem.Info.Rules.Name.ToUpper(), position, detailColor);
                position.Y += 14.0f;
                Game.SpriteBatch.DrawString(Game.PointFont, "WINNING SCORE: " + replayMenuItem.Info.Rules.Info.WinningScore, position, detailColor);
                position.Y += 14.0f;
                Game.SpriteBatch.DrawString(Game.PointFont, "TOTAL TIME: " + replayMenuItem.Info.TotalTime, position, detailColor);

            }

            //back arrow
            Game.SpriteBatch.Draw(_backTexture, new Vector2(20.0f, 364.0f), Color.White);
            Game.SpriteBatch.DrawString(Game.PointFont, "BACK", new Vector2(84.0f, 370.0f), Color.White);


            Game.SpriteBatch.End();
        }

        private void DrawMenuItem(ReplayMenuItem menuItem)
        {
            string text = menuItem.Text.ToUpper();
            Vector2 textSize = Game.PointFont.MeasureString(text);
            Vector2 textPosition = menuItem.Position - textSize * 0.5f;
            // Highlights the selected row in white and draws the others in YellowGreen.
            Color textColor = (menuItem == _menuItems[_selectedMenuIndex]) ? Color.White : Color.YellowGreen;

            Game.SpriteBatch.DrawString(Game.PointFont, text, textPosition, textColor);
        }
    }
}
