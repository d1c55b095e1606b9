/*
 * A menu entry that bounces and pulses, drawn either from a texture or as outlined text. Update
 * moves a 0–1 pulse back and forth; the pulse drives the selected text colour. Update also holds
 * the body at Floor and relaunches it with JumpStrength while BounceCount lasts. Draw centres the
 * texture, or draws the upper-cased Text with an eight-way coloured outline under a white fill,
 * all scaled by Opacity.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Physics;
using Microsoft.Xna.Framework;

namespace Mutanimalz.GameObjects
{
    public class MenuItem : Body
    {
        #region Private

        /// <summary>
        /// +1 while the pulse rises and -1 while it falls.
        /// </summary>
        private float _pulseDirection = 1;

        #endregion

        #region Constructor 

        public MenuItem(MutanimalzGame game, int selectionIndex, float jumpStrength)
        {
            Game = game;
            SelectionIndex = selectionIndex;
            JumpStrength = jumpStrength;
            // Placeholder label; Text is only drawn when Texture is null.
            Text = "EJ";
        }

        #endregion

        #region Properties

        public Texture2D Texture { get; set; }
        public Texture2D TextureSelected { get; set; }
        public string Text { get; set; }
        public bool IsSelected { get; set; }
        public int SelectionIndex { get; private set; }
        public float JumpStrength { get; set; }
        public float Floor { get; set; }
        public MutanimalzGame Game { get; private set; }
        public int BounceCount { get; set; }
        /// <summary>
        /// Multiplies every text colour; it starts at 0, so text stays invisible until it is set.
        /// </summary>
        public float Opacity { get; set; }
        
        #endregion

        /// <summary>
        /// Pulse phase that Draw uses for the selected colour.
        /// </summary>
        float _pulse;

        #region Methods

        public void Update(GameTime gameTime)
        {
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // _pulse swings between about 0 and 1, taking 500 ms each way.
            _pulse += _pulseDirection * elapsedTime * 0.002f;

            // The direction flips only after a step has crossed a bound, so the pulse can
            // overshoot slightly past 1 or 0.
            if (_pulse > 1)
            {
                _pulseDirection = -1;
            }

            if (_pulse < 0)
            {
                _pulseDirection = 1;
            }

            // On reaching Floor the entry jumps again with JumpStrength while bounces are left,
            // then rests there.
            if (Position.Y > Floor)
            {
                Position.Y = Floor;
                // Y grows downward, so a negative JumpStrength sends the entry back up. When no
                // bounces are left, vertical motion stops.
                Velocity.Y = BounceCount > 0 ? JumpStrength : 0f;
                // Math.Max keeps the count at zero; with BounceCount 2 the entry jumps twice more
                // and then rests.
                BounceCount = Math.Max(BounceCount - 1, 0);
            }
        }

        public void Draw()
        {
            if (Texture != null)
            {
                // Half the texture size, using integer division, so the texture is centred on
                // Position at a whole-pixel origin.
                Vector2 origin = new Vector2(Texture.Width / 2, Texture.Height / 2);
                origin.X = (int)origin.X;
                origin.Y = (int)origin.Y;

                Game.SpriteBatch.Draw(
                    Texture,
                    Position,
                    null,
                    Color.White,
                    Rotation,
                    origin,
                    1,
                    SpriteEffects.None,
                    0.1f);
            }
            else
            {
                string text = Text.ToUpper();
                // Full string size; half of it is subtracted below so the text is centred on
                // Position.
                Vector2 textOrigin = Game.StoneFont.MeasureString(text);

                Vector2 textPosition = Position - textOrigin * 0.5f;

                // Truncated to whole pixels before drawing.
                textPosition.X = (int)textPosition.X;
                textPosition.Y = (int)textPosition.Y;

                // Unselected outline colour: black at half alpha.
                Color color = Color.Black * 0.5f;

                if (IsSelected)
                {
                    // The selected colour pulses between (200, 0, 200) and (255, 255, 255) as _pulse
                    // moves from 0 to 1.
                    color = new Color((int)(200 + 55 * _pulse), (int)(255 * _pulse), (int)(200 + 55 * _pulse));
                }

                // Outline offset in pixels; selected entries get a 2-pixel outline instead of 1.
                float outline = 1;

                if (IsSelected)
                    outline = 2;

                // These eight offset copies (four diagonal, four straight) make up the outline
                // around the text.
                Game.SpriteBatch.DrawString(Game.StoneFontWhite, text, textPosition + new Vector2(-outline), color * Opacity);
                Game.SpriteBatch.DrawString(Game.StoneFontWhite, text, textPosition + new Vector2(outline, -outline), color * Opacity);
                Game.SpriteBatch.DrawString(Game.StoneFontWhite, text, textPosition + new Vector2(-outline, outline), color * Opacity);
                Game.SpriteBatch.DrawString(Game.StoneFontWhite, text, textPosition + new Vector2(outline), color * Opacity);

                Game.SpriteBatch.DrawString(Game.StoneFontWhite, text, textPosition + new Vector2(-outline, 0), color * Opacity);
                Game.SpriteBatch.DrawString(Game.StoneFontWhite, text, textPosition + new Vector2(0, -outline), color * Opacity);
                Game.SpriteBatch.DrawString(Game.StoneFontWhite, text, textPosition + new Vector2(outline, 0), color * Opacity);
                Game.SpriteBatch.DrawString(Game.StoneFontWhite, text, textPosition + new Vector2(0, outline), color * Opacity);

                // The white fill is drawn last so it lies on top of the outline.
                Game.SpriteBatch.DrawString(Game.StoneFont, text, textPosition, Color.White * Opacity);
            }
        }

        #endregion
    }
}
