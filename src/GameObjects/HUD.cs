/*
 * Draws one player's heads-up panel at Position. It shows the team-selection animation while a
 * team is being chosen and a join prompt when the player is not playing. Otherwise it shows
 * health, morph-time and level bars, a portrait with a white-noise effect, the respawn countdown,
 * the score and the name. LoadContent must run before Update or Draw, since it loads every
 * texture, animation and font and sets up the bars. Update tracks portrait changes and a fade
 * counter that DrawPortrait reads, and Draw refreshes the bar values from the current mutanimal
 * each frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Scenes;
using Microsoft.Xna.Framework.Content;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Graphics;

namespace Mutanimalz.GameObjects
{
    public class HUD
    {
        public MutanimalzGame Game { get; private set; }
        public BattleScene Scene { get; private set; }
        public Player Player { get; set; }

        private Texture2D _background;
        private Texture2D _overlay;
        private Texture2D _pleaseJoin;
        private Animation _whiteNoise;
        private Animation _spawnCountDownCloning;
        private Animation _spawnCountDownReady;
        private Animation _selectTeamAnimation;
        private Animation _redSelectedAnimation;
        private Animation _blueSelectedAnimation;

        public Vector2 Position;

        /// <summary>
        /// Health spans 0–200 and level 0–3; the morph bar's Max is replaced in LoadContent by the
        /// rules' MaxMorphTime.
        /// </summary>
        private ProgressBar _healthPoints = new ProgressBar(0, 200);
        private ProgressBar _morphTime = new ProgressBar(0, 30000);
        private ProgressBar _level = new ProgressBar(0, 3);

        private SpriteFont _font;

        /// <summary>
        /// Milliseconds left of the noise fade; restarted at _portraitChangeTime whenever the
        /// portrait changes or the player dies.
        /// </summary>
        private float _portraitChangeCounter;
        private float _portraitChangeTime = 300;
        /// <summary>
        /// The portrait last shown; null while the player is killed.
        /// </summary>
        private Texture2D _currentPortrait;

        public HUD(MutanimalzGame game, BattleScene scene, Player player)
        {
            Game = game;
            Scene = scene;
            Player = player;
        }

        public void LoadContent()
        {
            _background = Game.Content.Load<Texture2D>("Textures/HUD/HUD");
            _overlay = Game.Content.Load<Texture2D>("Textures/HUD/HUDCover");
            _pleaseJoin = Game.Content.Load<Texture2D>("Textures/HUD/HUDJoin");

            

            _spawnCountDownCloning = Game.XmlContent.Load<Animation>("Animations/SpawnCountdown", "Cloning", true);
            _spawnCountDownReady = Game.XmlContent.Load<Animation>("Animations/SpawnCountdown", "Ready", true);

            _selectTeamAnimation = Game.XmlContent.Load<Animation>(
                "Animations/SelectTeam", "SelectTeam", true);
            _redSelectedAnimation = Game.XmlContent.Load<Animation>(
                "Animations/SelectTeam", "RedSelected", true);
            _blueSelectedAnimation = Game.XmlContent.Load<Animation>(
                "Animations/SelectTeam", "BlueSelected", true);

            // All three selection animations start here, but Update advances them only while a
            // team is being chosen.
            _selectTeamAnimation.Play();
            _redSelectedAnimation.Play();
            _blueSelectedAnimation.Play();

            // Bar rectangles are offsets from Position, which ProgressBar.Draw adds.
            _healthPoints.Rectangle = new Rectangle(54, 5, 50, 6);
            _healthPoints.Texture = Game.Content.Load<Texture2D>("Textures/HUD/HP");

            // These starting values are replaced in Draw before any bar is drawn.
            _healthPoints.Value = 150;

            _morphTime.Rectangle = new Rectangle(54, 15, 51, 6);
            _morphTime.Texture = Game.Content.Load<Texture2D>("Textures/HUD/Time");
            _morphTime.Max = Scene.GameRules.Info.MaxMorphTime;
             
            _morphTime.Value = 200;

            _level.Rectangle = new Rectangle(54, 25, 50, 6);
            _level.Texture = Game.Content.Load<Texture2D>("Textures/HUD/LevelUp");
            _level.Value = 0;

            _whiteNoise = Game.XmlContent.Load<Animation>("Animations/WhiteNoise", "WhiteNoise", true);

            _whiteNoise.Play();

            _font = Game.Content.Load<SpriteFont>("Fonts/PointsFont");
        }

        public void Update(GameTime gameTime)
        {
            _whiteNoise.Update(gameTime);

            var elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if( _portraitChangeCounter > 0 )
            {
                _portraitChangeCounter -= elapsedTime;
            }

            // A new portrait is taken only while the player is alive and not morphing; during a
            // morph the old one stays, and DrawPortrait covers it with full noise.
            if( _currentPortrait != Player.CurrentMutanimal.Portrait && !Player.IsKilled && !Player.IsMorphing )
            {
                _currentPortrait = Player.CurrentMutanimal.Portrait;
                _portraitChangeCounter = _portraitChangeTime;
            }
            else
            if( Player.IsKilled )
            {
                // Because this branch runs on every frame of death, the counter stays at 300 until
                // respawn, when the first branch picks up the new portrait.
                _currentPortrait = null;
                _portraitChangeCounter = _portraitChangeTime;
            }
            else if( _portraitChangeCounter <= 0 )
            {
                // Clamps the countdown so a large frame step cannot leave it negative.
                _portraitChangeCounter = 0;
            }

            if (Player.IsSelectingTeam)
            {
                _selectTeamAnimation.Update(gameTime);

                _redSelectedAnimation.Update(gameTime);
                _blueSelectedAnimation.Update(gameTime);
            }
        }

        public void Draw(GameTime gameTime)
        {
            // The selection screen replaces the whole panel.
            if (Player.IsSelectingTeam)
            {
                DrawSelectTeam(gameTime);
                return;
            }

            if (!Player.IsPlaying)
            {
                Game.SpriteBatch.Draw(_pleaseJoin, Position, Color.White);
                return;
            }

            _healthPoints.Value = Player.CurrentMutanimal.HealthPoints;

            // An Ump shows empty morph and level bars. Other mutanimals show their morph duration
            // and Level + 1, so level 0 fills one third of the 0–3 bar.
            if (Player.CurrentMutanimal is Ump)
            {
                _morphTime.Value = 0;
                _level.Value = 0;
            }
            else
            {
                _morphTime.Value = Player.CurrentMutanimal.MorphDuration;
                _level.Value = Player.CurrentMutanimal.Level + 1;
            }

            // Layering order: background, bars, portrait, countdown, then the overlay, with score
            // and name drawn over it.
            Game.SpriteBatch.Draw(_background, Position, Color.White);

            _healthPoints.Draw(Game.SpriteBatch, Position);
            _morphTime.Draw(Game.SpriteBatch, Position);
            _level.Draw(Game.SpriteBatch, Position);

            DrawPortrait(gameTime);

            if (Player.SpawnCountDown > 0)
            {
                // The countdown is converted from milliseconds to seconds with one decimal and a
                // point separator (1500 → "1.5"), then centred on (25, 18).
                var text = ( Player.SpawnCountDown * 0.001f ).ToString( "N1", System.Globalization.CultureInfo.InvariantCulture );
                var textSize = _font.MeasureString(text);
                var textPosition = new Vector2(25, 18) - textSize * 0.5f;

                Game.SpriteBatch.DrawString(_font, text, Position + textPosition, Color.White);
            }

            Game.SpriteBatch.Draw(_overlay, Position, Color.White);

            var textScore = Player.Score.ToString();
            var textScoreSize = _font.MeasureString(textScore);
            // The score is centred horizontally at the overlay width minus 34.
            Game.SpriteBatch.DrawString(_font, textScore,
                Position + new Vector2(_overlay.Width - (1 * 8) - 26 - textScoreSize.X/2, 34),
                Color.White);

            var textName = Player.Individual.Name;
            var textNameSize = _font.MeasureString(textName);
            // The name is centred on x = 25, under the portrait area.
            Game.SpriteBatch.DrawString(_font, textName,
                Position + new Vector2(25 - textNameSize.X / 2, 34),
                Color.White);
        }

        private void DrawPortrait(GameTime gameTime)
        {
            var portraitPosition = Position + new Vector2(8, 3);

            if (_currentPortrait != null)
            {
                Game.SpriteBatch.Draw(_currentPortrait, portraitPosition, Color.White);
            }

            // Draw white noise
            if ((Player.SpawnCountDown > 0) ||
                ((_currentPortrait != Player.CurrentMutanimal.Portrait) && (Player.IsKilled || Player.IsMorphing)))
            {
                // Full-strength noise while respawning, or while a death or morph leaves the shown
                // portrait different from the current one.
                _whiteNoise.Draw(gameTime, Game.SpriteBatch, portraitPosition,
                    Color.White, 0, 1, SpriteEffects.None, 0);
            }
            else if( _portraitChangeCounter > 0 )
            {
                // Otherwise the noise fades out with alpha sin(π/2 · counter / 300); a counter of
                // 150 gives sin(π/4) ≈ 0.71, and 0 gives none.
                _whiteNoise.Draw(gameTime, Game.SpriteBatch, portraitPosition,
                    Color.White * (float)Math.Sin(MathHelper.PiOver2 * _portraitChangeCounter / _portraitChangeTime), 0, 1, SpriteEffects.None, 0);
            }
        }

        private void DrawSelectTeam(GameTime gameTime)
        {
            // Team A shows the red animation and Team B the blue one; any other value shows the
            // neutral selection prompt.
            if (Player.Team == Team.A)
            {
                _redSelectedAnimation.Draw(gameTime, Game.SpriteBatch, Position,
                    SpriteEffects.None, 0);
            }
            else
            {
                if (Player.Team == Team.B)
                {
                    _blueSelectedAnimation.Draw(gameTime, Game.SpriteBatch, Position,
                        SpriteEffects.None, 0);
                }
                else
                {
                    _selectTeamAnimation.Draw(gameTime, Game.SpriteBatch, Position,
                    SpriteEffects.None, 0);
                }
            }
        }
    }
}
