/*
 * Draws one team's score badge, a team-coloured texture with the score centred on it. The caller
 * sets Position to the badge's centre before LoadContent, which chooses the texture by team and
 * turns Position into the top-left corner.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Scenes;

namespace Mutanimalz.GameObjects
{
    public class TeamScorePanel
    {
        private Team _team;

        public MutanimalzGame Game { get; private set; }
        public BattleScene Scene { get; private set; }

        public Texture2D _texture;
        public Vector2 Position;

        private SpriteFont _font;

        public int Score { get; set; }

        public TeamScorePanel(MutanimalzGame game, BattleScene scene, Team team)
        {
            Game = game;
            Scene = scene;
            _team = team;
        }

        public void LoadContent()
        {
            _font = Game.Content.Load<SpriteFont>("Fonts/PointsFont");
            // Only Team.A and Team.B load a texture, and both the Position shift and Draw read it.
            if (_team == Team.A)
            {
                _texture = Game.Content.Load<Texture2D>("Textures/HUD/HUDTeamScoreRed");
            }
            else if (_team == Team.B)
            {
                _texture = Game.Content.Load<Texture2D>("Textures/HUD/HUDTeamScoreBlue");
            }
            
            // Each call shifts Position again by half the texture size.
            Position -= new Vector2(_texture.Width, _texture.Height) * 0.5f;
        }

        public void Update(GameTime gameTime)
        {
        }

        public void Draw(GameTime gameTime)
        {
            Game.SpriteBatch.Draw(_texture, Position, Color.White);

            string text = Score.ToString();
            float width = _font.MeasureString(text).X;
            Color textColor = Color.White;
            Vector2 shift;
            // Centres the text within the texture width minus 7: a 100-wide texture and 20-wide
            // text give an offset of 36.5.
            shift.X = (_texture.Width - 7 - width) * 0.5f;
            shift.Y = 19f;
            Game.SpriteBatch.DrawString(_font, text, Position + shift, textColor);
        }
    }
}
