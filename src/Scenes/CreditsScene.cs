/*
 * Shows the credits as a column of text that scrolls slowly upward over layered menu backgrounds.
 * The player can speed the scroll up or reverse it. Back or Enter returns to the title scene.
 * LoadContent must run before Update and Draw, because it loads the textures and the Input used by
 * both.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.SceneFramework;

namespace Mutanimalz.Scenes
{
    public class CreditsScene : GameScene
    {
        public MutanimalzGame Game { get; private set; }
        /// <summary>
        /// Loaded in LoadContent, so it is null until then.
        /// </summary>
        public MenuInput Input { get; private set; }

        private Texture2D _background;
        private Texture2D _nuke;
        private Texture2D _foreground;
        private Texture2D _title;

        /// <summary>
        /// Starts at 340, near the bottom of the 400-pixel-high view, so the first line scrolls
        /// into sight.
        /// </summary>
        private float _pos = 340;

        /// <summary>
        /// Built in the constructor from the executing assembly's version and drawn in the
        /// bottom-left corner.
        /// </summary>
        private string _version;

        /// <summary>
        /// Each entry is one row 16 pixels tall. Empty strings are not drawn but still take up
        /// their row, so they act as spacing between groups.
        /// </summary>
        private string[] _text = new string[]
            {
                "-- GAME DESIGN --",
                "nova team",
                "",

                "-- LEAD PROGRAMMER --",
                "Alex Carter",
                "",

                "-- JUNIOR PROGRAMMER --",
                "Sam Porter",
                "",

                "-- LEAD ARTIST --",
                "Sam Porter",
                "",

                "-- JUNIOR ARTIST --",
                "Alex Carter",
                "",

                "-- SOUND AND EFFECTS DESIGNER --",
                "Sam Porter",
                "",

                "-- MUSIC COMPOSITION --",
                "Sam Porter",
                "Alex Carter",
                "",

                "-- LEVEL DESIGN --",
                "Sam Porter",
                "Alex Carter",
                "",

                "-- CREATURE DESIGN --",
                "Sam Porter",
                "",

                "-- THANKS --",
                "Indie9000 - 2011",
                "for setting the events in motion that",
                "lead to the creation of this game!",
                "",

                "And last but not least...",
                "",

                "you!",
                "For playing our game.",
                "We hope you enjoyed it.",
                "",
                "",
                "",
                "",
                "",

                "For more games and info",
                "please visit",
                "",

                "WWW.NOVAGAMES.EXAMPLE",
                "",
                "",
                "",

                "Wagga Wagga Wee Wee!",
            };

        public CreditsScene(MutanimalzGame game)
            : base(game.SceneManager)
        {
            Game = game;

            _version = "VERSION " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public override void LoadContent()
        {
            _background = Game.Content.Load<Texture2D>("Textures/Menu/TitleSceneBackground04");
            _nuke = Game.Content.Load<Texture2D>("Textures/Menu/TitleSceneBackground02");
            _foreground = Game.Content.Load<Texture2D>("Textures/Menu/TitleSceneBackground");
            _title = Game.Content.Load<Texture2D>("Textures/Menu/Title");
            Input = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");
        }

        public void Reset()
        {
            _pos = 340;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Holding Down scrolls at 0.2 pixels per millisecond, ten times the idle rate of 0.02.
            // In a 16 ms frame that is 3.2 pixels versus 0.32. Nothing clamps _pos, so the text
            // can be scrolled off either edge without limit.
            if (Input.Down.IsPressed)
            {
                _pos -= (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.2f;
            }
            else if (Input.Up.IsPressed)
            {
                _pos += (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.2f;
            }
            else
            {
                _pos -= (float)gameTime.ElapsedGameTime.TotalMilliseconds * 0.02f;
            }

            // Changes scene directly, with no transition.
            if (Input.Back.IsPressedOnce || Input.Enter.IsPressedOnce)
                Game.SceneManager.ChangeScene("TitleScene");

        }

        public override void Draw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.Black);
            Game.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Game.Resolution.TransformMatrix);
            Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;

            Game.SpriteBatch.Draw(_background, Vector2.Zero, Color.White);
            Game.SpriteBatch.Draw(_nuke, Vector2.Zero, Color.White);

            for (int i = 0; i < _text.Length; i++)
            {
                // Row i is drawn at _pos + 16i and centred on x 320. For example, a line measuring
                // 100 pixels wide starts at x 270.
                var line = _text[i].ToUpper();
                if (!string.IsNullOrEmpty(line))
                {
                    Vector2 textSize = Game.PointFont.MeasureString(line);
                    Game.SpriteBatch.DrawString(Game.PointFont, line, new Vector2((int)(320f - textSize.X * 0.5f), _pos + i * 16f), Color.White);
                }
            }

            // The title image sits 40 pixels below the last text row and scrolls with it.
            Game.SpriteBatch.Draw(_title, new Vector2((int)(320 - _title.Width * 0.5f), _pos + _text.Length * 16f + 40), Color.White);

            // The foreground is drawn after the text, so it covers any rows that pass behind it.
            Game.SpriteBatch.Draw(_foreground, Vector2.Zero, Color.White);

            Game.SpriteBatch.DrawString(Game.PointFont, _version, new Vector2(8, 380), Color.White);

            Game.SpriteBatch.End();
        }
    }
}
