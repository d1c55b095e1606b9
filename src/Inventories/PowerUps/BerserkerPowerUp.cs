/*
 * Doubles the amount passed through AmplifyDamage for 20 seconds and draws two fire balls that
 * circle on opposite sides. Update advances a rotation angle and a time value, and the time value
 * makes the orbit radius swell and shrink. Draw uses both values. With an owner it centres the
 * orbit on the owner's bounding box; as a pickup it centres on its own position and draws a
 * half-radius orbit with shorter trails. Each fire ball is four trails of dots from one sprite
 * sheet, drawn in layers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Graphics;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Inventories.PowerUps
{
    public class BerserkerPowerUp : PowerUp
    {
        private Texture2D _dots;

        private float _angle;
        private float _time;
        /// <summary>
        /// Orbit radius in pixels; Update keeps it between about 21.8 and 28.2, since Sin/π + 0.5
        /// spans roughly 0.18 to 0.82.
        /// </summary>
        private float _distance = 20;

        private int[] _sizes = new int[12];

        public BerserkerPowerUp(MutanimalzGame game) : base(game)
        {
            CanDrop = true;
            // Milliseconds, so 20 seconds.
            Duration = 20 * 1000;
        }

        public override void LoadContent()
        {
            Animation = Game.XmlContent.Load<Bismuth.Framework.Graphics.Animation>("Animations/PowerUps", "Berserker", true);
            _dots = Game.Content.Load<Texture2D>("Textures/Particles/Dots");

            base.LoadContent();
        }

        public override object Clone()
        {
            return new BerserkerPowerUp(Game) { Animation = new Bismuth.Framework.Graphics.Animation(Animation), Shine = new Bismuth.Framework.Graphics.Animation(Shine), _dots = _dots, CanDrop = CanDrop, Duration = Duration };
        }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Advances 0.005 per millisecond, so one full swell-and-shrink of the radius takes
            // about 2π / 0.005 ≈ 1257 ms.
            _time += dt * .005f;

            // 0.018 radians per millisecond gives one turn in about 349 ms; WrapAngle keeps the
            // value within ±π so it never grows without bound.
            _angle += .018f * dt;
            _angle = MathHelper.WrapAngle(_angle);

            _distance = 20 + (float)(Math.Sin(_time) / Math.PI + 0.5f) * 10;

            base.Update(gameTime);
        }

        public override void ResetOwner()
        {
            OwnerAsMutanimal.Color = Color.White;
        }

        public override float AmplifyDamage(float amount, Actor target)
        {
            return amount * 2;
        }

        private Rectangle GetDot(int index)
        {
            // The dots texture is one row of 15×15 cells, and index picks the column.
            return new Rectangle(index * 15, 0, 15, 15);
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            base.Draw(gameTime, position);

            if (Owner != null)
            {
                // Subtracting 8 roughly centres a 15-pixel dot on the point, and the int casts
                // snap it to whole pixels.
                Vector2 p = Owner.Body.Position + Owner.Body.BoundingBox.Center() - new Vector2(8);
                p = new Vector2((int)p.X, (int)p.Y);

                DrawFireBall(p, _angle);
                DrawFireBall(p, _angle + MathHelper.Pi);
            }
            else
            {
                Vector2 p = Position - new Vector2(8);
                p = new Vector2((int)p.X, (int)p.Y);

                DrawFireBall2(p, _angle);
                DrawFireBall2(p, _angle + MathHelper.Pi);
            }
        }

        private void DrawTrail(Vector2 p, float angle, float angleStep, Color color, int from)
        {
            // Every layer starts one step behind the head and walks backwards, so a larger `from`
            // gives a shorter trail made of lower cells. The cell is 7 - i/4: with from = 20, i
            // runs 20..27 and uses cells 2 and then 1 for eight dots. Each dot keeps 95% of the
            // previous dot's colour.
            for(int i = from; i < 28; i++)
            {
                angle -= angleStep;
                color *= .95f;
                Game.SpriteBatch.Draw(_dots, p + GetAngleVector(angle, _distance), GetDot(7 - i / 4), color);
            }
        }

        private void DrawTrail2(Vector2 p, float angle, float angleStep, Color color, int from)
        {
            for (int i = from; i < 28; i++)
            {
                angle -= angleStep;
                color *= .95f;
                // Same walk at half the radius, used for the pickup on the ground.
                Game.SpriteBatch.Draw(_dots, p + GetAngleVector(angle, _distance * .5f), GetDot(7 - i / 4), color);
            }
        }

        private void DrawFireBall(Vector2 p, float angle)
        {
            // Later layers are drawn over earlier ones. The red layer steps 0.1 radians per dot,
            // twice the others, so it spreads out behind the head.
            Color color = new Color(255, 230, 200) * .1f;
            DrawTrail(p, angle, 0.05f, color, 0);

            color = Color.Red * .5f;
            DrawTrail(p, angle, .1f, color, 12);

            color = new Color(255, 100, 0) * .8f;
            DrawTrail(p, angle, .05f, color, 16);

            color = new Color(255, 200, 80) * .8f;
            DrawTrail(p, angle, .05f, color, 20);
        }

        private void DrawFireBall2(Vector2 p, float angle)
        {
            Color color = new Color(255, 230, 200) * .1f;
            DrawTrail2(p, angle, 0.05f, color, 8);

            color = Color.Red * .5f;
            DrawTrail2(p, angle, .1f, color, 18);

            color = new Color(255, 100, 0) * .8f;
            DrawTrail2(p, angle, .05f, color, 20);

            color = new Color(255, 200, 80) * .8f;
            DrawTrail2(p, angle, .05f, color, 24);
        }

        private Vector2 GetAngleVector(float angle, float distance)
        {
            float x = (float)Math.Cos(angle) * distance;
            float y = (float)Math.Sin(angle) * distance;

            // Truncated so dots land on whole pixels.
            return new Vector2((int)x, (int)y);
        }
    }
}
