/*
 * Shows the end-of-match banner, with the winner's name or team name above the word WINS, centred
 * on the storyboard's WinnerTop and WinnerBottom visuals. LoadContent must run first: it loads the
 * storyboard, fetches its named visuals and builds recoloured copies of the metal font's texture
 * once for all instances. SetWinningPlayer or SetWinningTeam then swaps the chosen texture into
 * the font through reflection and restarts the storyboard, after which Update advances it and Draw
 * renders the current frame.
 */
using System;
using System.Linq;
using System.Reflection;

using Bismuth.Framework.Graphics;
using Bismuth.Framework.Storyboarding;
using Bismuth.Framework.Storyboarding.EasingFunctions;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Mutanimalz.GameObjects;

namespace Mutanimalz.Scenes
{
    public class WinnerOverlay
    {
        #region fields
        private SpriteFont _metalFont;
        /// <summary>
        /// Static, so the recoloured textures are built once and shared by every overlay;
        /// ColorIndex picks slots 0 to 9 directly, and SetWinningTeam reads slot 7 + (int)team.
        /// </summary>
        private static Texture2D[] _fontTextures;
        private FieldInfo _fontTextureField;
        private Player _player;
        private Team _team;
        #endregion

        #region properties
        public BattleScene Scene
        {
            get;
            private set;
        }

        public MutanimalzGame Game
        {
            get;
            private set;
        }

        public Storyboard WinnerStoryboard
        {
            get;
            set;
        }

        public GameVisual WinnerTop
        {
            get;
            private set;
        }

        public GameVisual WinnerBottom
        {
            get;
            private set;
        }

        public GameVisual WinnerBanner
        {
            get;
            private set;
        }

        public GameVisual PressToContinue
        {
            get;
            private set;
        }
        #endregion

        #region ctor
        public WinnerOverlay(BattleScene scene)
        {
            Scene = scene;
            Game = scene.Game;
        }
        #endregion

        #region methods
        public void LoadContent()
        {
            WinnerStoryboard = Game.XmlContent.Load<Storyboard>("Storyboards/Winner", "Winner");

            // Initialize, Reset and UpdateFrame(0) leave the storyboard at its first frame; the
            // same three calls restart it for each winner.
            WinnerStoryboard.Initialize();
            WinnerStoryboard.Reset();
            WinnerStoryboard.UpdateFrame(0f);

            // First throws if the storyboard has no visual with this name.
            WinnerTop = (GameVisual)WinnerStoryboard.Visuals.First(v => v.Name == "WinnerTop");
            WinnerBottom = (GameVisual)WinnerStoryboard.Visuals.First(v => v.Name == "WinnerBottom");
            WinnerBanner = (GameVisual)WinnerStoryboard.Visuals.First(v => v.Name == "WinnerBanner");
            PressToContinue = (GameVisual)WinnerStoryboard.Visuals.First(v => v.Name == "PressToContinue");

            IPropertyAnimation winBannerAnim = WinnerStoryboard.Animations.First(a => a.TargetName == "WinnerBanner");
            // The banner's animation is given TanEase in EaseInOut mode, replacing the easing it
            // was loaded with.
            winBannerAnim.EasingFunction = new TanEase() { EasingMode = EasingMode.EaseInOut };

            _metalFont = Game.Content.Load<SpriteFont>("Fonts/MetalFontP1");

            // This relies on SpriteFont's non-public _texture field. If the field is not
            // present, _fontTextureField is null and the GetValue and SetValue calls will throw.
            _fontTextureField = typeof(SpriteFont).GetField(
                "_texture",
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField);

            if (_fontTextures == null)
            {
                Texture2D original = (Texture2D)_fontTextureField.GetValue(_metalFont);

                ColorScheme scheme = new ColorScheme(Game.Content.Load<Texture2D>("Textures/Mutanimalz/ColorScheme"));
                _fontTextures = new Texture2D[10];
                // Slots 0 to 7 use scheme entries of the same number; slots 8 and 9 use entries 10
                // and 16.
                _fontTextures[0] = scheme.Replace(original, 0);
                _fontTextures[1] = scheme.Replace(original, 1);
                _fontTextures[2] = scheme.Replace(original, 2);
                _fontTextures[3] = scheme.Replace(original, 3);
                _fontTextures[4] = scheme.Replace(original, 4);
                _fontTextures[5] = scheme.Replace(original, 5);
                _fontTextures[6] = scheme.Replace(original, 6);
                _fontTextures[7] = scheme.Replace(original, 7); // Red
                _fontTextures[8] = scheme.Replace(original, 10); // Blue
                _fontTextures[9] = scheme.Replace(original, 16);
            }
        }

        public void SetWinningPlayer(Player player)
        {
            _player = player;

            // Swaps the font's texture in place, so every later draw with _metalFont uses the
            // winner's colour.
            _fontTextureField.SetValue(_metalFont, _fontTextures[player.Individual.ColorIndex]);

            WinnerStoryboard.Initialize();
            WinnerStoryboard.Reset();
            WinnerStoryboard.UpdateFrame(0f);
            WinnerStoryboard.Play();
        }

        public void SetWinningTeam(Team team)
        {
            _team = team;

            // A team whose value is 1 gets slot 8.
            _fontTextureField.SetValue(_metalFont, _fontTextures[7 + (int)team]);

            WinnerStoryboard.Initialize();
            WinnerStoryboard.Reset();
            WinnerStoryboard.UpdateFrame(0f);
            WinnerStoryboard.Play();
        }

        public void Update(GameTime gameTime)
        {
            WinnerStoryboard.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            string text;

            // Draw reads _team or _player depending on IsTeamPlay, so the matching Set call must
            // come first.
            if (Scene.GameRules.IsTeamPlay)
            {
                text = _team == Team.A ? "RED" : "BLUE";
            }
            else
            {
                text = _player.Individual.Name;
            }

            // Half sizes, so subtracting them from a visual's position centres the text on it: a
            // 100x20 string at (320, 100) starts at (270, 90).
            Vector2 textSize = _metalFont.MeasureString(text) * 0.5f;
            Vector2 winSize = _metalFont.MeasureString("WINS") * 0.5f;

            textSize = WinnerTop.Position - textSize;
            winSize = WinnerBottom.Position - winSize;

            // Cast to int to snap the text to whole pixels.
            textSize.X = (int)textSize.X;
            textSize.Y = (int)textSize.Y;

            winSize.X = (int)winSize.X;
            winSize.Y = (int)winSize.Y;

            // Banner first, then the two strings, then PressToContinue on top.
            WinnerBanner.Draw(Game.SpriteBatch);

            Game.SpriteBatch.DrawString(_metalFont, text, textSize, Color.White);
            Game.SpriteBatch.DrawString(_metalFont, "WINS", winSize, Color.White);

            PressToContinue.Draw(Game.SpriteBatch);
        }
        #endregion

        #region Nested 
        /// <summary>
        /// EaseIn built from a shifted tangent: at t = 0 it gives about -1.5, at t = 0.5 about 0.95
        /// and at t = 1 it gives 1, so it starts well below 0 and climbs steeply toward 1. The 0.02
        /// term keeps t = 0 off the tangent's pole at pi/2.
        /// </summary>
        class TanEase : EasingFunctionBase
        {
            protected override float EaseIn(float normalizedTime)
            {
                float scale = 0.05f;
                float factor = 0.02f;

                return 1 + (float)(Math.Tan((Math.PI * 0.5) * (normalizedTime + 1) + (1.0d - normalizedTime) * factor) * scale);
            }
        }
        #endregion
    }
}
