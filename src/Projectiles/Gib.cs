/*
 * A fragment that bounces, leaves marks where it hits and fades away. Spawn is called on a loaded
 * template: it clones it, picks a random frame, then offsets and launches the clone. Clones share
 * the template's mark prototype but own a separate Animation. Update counts down the fade time and
 * the mark cooldown and removes the gib when the fade time runs out.
 */
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Projectiles
{
    public class Gib : Projectile
    {
        public float FadeTime
        {
            get;
            set;
        }

        public Animation Animation
        {
            get;
            set;
        }

        public RandomVector2 SpawnPosition
        {
            get;
            set;
        }

        public RandomVector2 SpreadVelocity
        {
            get;
            set;
        }

        public Gib(MutanimalzGame game)
            : base(game)
        {
            // A 6x6 box centred on the body position, and Origin 3 centres the sprite there as
            // well.
            Body.BoundingBox.Min = new Vector2(-3.0f);
            Body.BoundingBox.Max = new Vector2(3.0f);
            Origin = new Vector2(3.0f);

            FadeTime = 3000.0f;

            // Random offset within ±4 horizontally and ±2 vertically, added at each spawn.
            SpawnPosition = new RandomVector2(new Vector2(-4.0f, -2.0f), new Vector2(4.0f, 2.0f));

            SpreadVelocity = new RandomVector2(new Vector2(-60.0f, -300.0f), new Vector2(60.0f, 300.0f));
        }

        public override void LoadContent()
        {
            Animation = Game.XmlContent.Load<Animation>("Animations/Particles", "Gibs");
            // Every mark is cloned from this prototype: dark red dust that lasts 5000 ms.
            _explosionMarkTemplate = new ExplosionMark(Game);
            _explosionMarkTemplate.Animation = Game.XmlContent.Load<Animation>("Animations/Particles", "Dust");
            _explosionMarkTemplate.Color = new Color(180, 0, 0);
            _explosionMarkTemplate.Time = 5000.0f;
        }

        public override object Clone()
        {
            Gib clone = new Gib(Game);
            // White discards any fade carried by the source.
            clone.Color = Color.White;
            clone.FadeTime = FadeTime;
            clone.SpawnPosition = SpawnPosition;
            clone.SpreadVelocity = SpreadVelocity;
            clone.Body.BoundingBox = Body.BoundingBox;
            clone.Origin = Origin;
            // A separate instance, so SetRandomFrame on the clone leaves the template's frame
            // alone.
            clone.Animation = new Animation(Animation);
            clone.FadeTime = FadeTime;
            clone._explosionMarkTemplate = _explosionMarkTemplate;

            return clone;
        }

        public void SetRandomFrame()
        {
            Animation.FrameIndex = Randomizer.GetInt(0, Animation.Frames.Length);
        }
        
        public override bool CollisionX(GameObjects.Actor other)
        {
            // The bounce reverses direction and keeps 80 percent: 100 becomes -80.
            Body.Velocity.X = -Body.Velocity.X * 0.8f;
            AddMark();
            return true;
        }

        public override bool CollisionY(GameObjects.Actor other)
        {
            Body.Velocity.Y = -Body.Velocity.Y * 0.8f;
            // A vertical hit also slows sideways motion by the same factor.
            Body.Velocity.X = Body.Velocity.X * 0.8f;
            AddMark();
            return true;
        }

        /// <summary>
        /// Controls the density of marks.
        /// </summary>
        private float _explosionMarkTimer;
        private ExplosionMark _explosionMarkTemplate;
        public void AddMark()
        {
            // At most one mark per 500 ms of game time, however often collisions occur.
            if (_explosionMarkTimer <= 0.0f)
            {
                ExplosionMark mark = (ExplosionMark)_explosionMarkTemplate.Clone();
                mark.Position = Position;
                mark.Animation.FrameIndex = Randomizer.GetInt(0, mark.Animation.Frames.Length);
                World.Add(mark);
                _explosionMarkTimer = 500.0f;
            }
        }

        public override void Update(GameTime gameTime)
        {
            float elapsedTick = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (FadeTime > 0.0f)
            {
                FadeTime -= elapsedTick;
            }

            if (_explosionMarkTimer > 0.0f)
            {
                _explosionMarkTimer -= elapsedTick;
            }

            if (FadeTime <= 0.0f)
            {
                World.Remove(this);
            }
            if (FadeTime < 500.0f)
            {
                // Color is multiplied again every frame, so the fade compounds in the last 500 ms.
                // At 400 ms left, one frame scales it by 0.8, and the next frame scales the result
                // again.
                Color *= FadeTime / 500.0f;
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, Vector2 position)
        {
            position += Body.Position;
            // Truncating to whole numbers keeps the sprite on the pixel grid.
            Vector2 location = new Vector2((int)position.X, (int)position.Y);
            Animation.Draw(gameTime, Game.SpriteBatch, location, Color, 0.0f, 1.0f, SpriteEffects.None, 0.0f);
        }

        public void Spawn(World world, Actor actor, Vector2 position)
        {
            if (world != null)
            {
                Gib gib = Clone() as Gib;
                gib.SetRandomFrame();
                // The final spot is the actor's position plus the given offset plus a fresh random
                // offset.
                gib.Position = actor.Position + position + SpawnPosition.GetValue();
                gib.Body.Velocity = SpreadVelocity.GetValue();
                world.Add(gib);
            }
        }
    }
}
