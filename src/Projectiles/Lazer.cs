/*
 * A projectile with no gravity and a 4-by-4 box centred on its position. Each Update picks one of
 * 16 animation frames from the direction of travel, lets the base class move it, then tests its
 * box against Mutanimal actors; the first target hit is damaged and stunned, and the lazer leaves
 * the world. A hit through CollisionX or CollisionY, or moving outside x 0 to 600, plays the hit
 * cue and removes it. Clone builds a new Animation from this one, so LoadContent must have run on
 * the instance being cloned.
 */
using System;
using Bismuth.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Projectiles
{
	public class Lazer : Projectile
	{
	    public Animation Animation { get; set; }

		public Lazer(MutanimalzGame game)
			: base(game)
		{
            Body.BoundingBox.Min = new Vector2(-2);
            Body.BoundingBox.Max = new Vector2(2);
			Body.IgnoreGravity = true;
            Origin = new Vector2(2);
		}

		public override void LoadContent()
        {
            Animation = Game.XmlContent.Load<Animation>("Animations/Lazer", "Lazer");
        }

		public override object Clone()
		{
            return new Lazer(Game) { Texture = Texture, Animation = new Animation(Animation) };
		}

		public override void Update(GameTime gameTime)
		{
            // Atan2 returns a value in (-π, π]; adding 2π to negative values maps the heading into
            // [0, 2π).
            var angle = (float)Math.Atan2(Body.Velocity.Y, Body.Velocity.X);
            if (angle < 0)
                angle += MathHelper.TwoPi;
            // Each of the sixteen frames covers 22.5 degrees, and +0.5 rounds to the nearest one.
            // Moving straight down (+Y) gives π/2, then 4.5, so frame 4; an angle of 6.2 gives
            // 16.29, so 16, which wraps to frame 0.
            var index = (int)(angle * 16 / MathHelper.TwoPi + 0.5);
            if (index < 0)
                index += 16;
            if (index > 15)
                index -= 16;
            Animation.FrameIndex = index;

			base.Update(gameTime);
		    // Runs after the base update, so the hit test uses this frame's new position.
		    CheckCollision();

		    if (Body.Position.X < 0 || Body.Position.X > 600)
                Destroy();
		}

		public override bool CollisionX(Actor other)
		{
		    Destroy();
		    IsVisible = false;
			return false;
		}

		public override bool CollisionY(Actor other)
		{
		    Destroy();
		    IsVisible = false;
			return false;
		}

		private void Destroy()
		{
            Game.SoundManager.GetCue("Hawk_Cluster_Egg_Hits").Play();
		    if (World != null)
		        World.Remove(this);
		}

        private void CheckCollision()
        {
            // A hit removes the lazer and breaks out of the loop, so one lazer damages at most one
            // actor. This path plays no hit cue.
            foreach (Actor actor in World.Actors)
            {
                if (actor is Mutanimal)
                {
                    // With no owner every Mutanimal is a target; otherwise only the owner's
                    // enemies are.
                    if (Owner == null || OwnerAsMutanimal.IsEnemy(actor))
                    {
                        // Bounding boxes are local to each body, so both are shifted by their
                        // positions before the overlap test.
                        var thisBox = Body.BoundingBox;
                        thisBox += Body.Position;
                        
                        var actorBox = actor.Body.BoundingBox;
                        actorBox += actor.Body.Position;

                        if (thisBox.Intersects(actorBox))
                        {
                            actor.TakeDamage(Damage.Hawk_EggCluster, this);
                            if (actor is Mutanimal)
                                ((Mutanimal)actor).Stun(Damage.Hawk_EggClusterStun);

                            World.Remove(this);
                            break;
                        }
                    }
                }
            }
        }

		public override void Draw(GameTime gameTime, Vector2 position)
		{
			position += Body.Position;
		    Color color = Color.White;
			if (IsVisible)
			{
				// Truncating to whole numbers keeps the sprite on pixel boundaries.
				var pos = new Vector2((int)position.X, (int)position.Y);
				Animation.Draw(gameTime, Game.SpriteBatch, pos, color, 0f, 1f, SpriteEffects.None, 0);
			}
		}
	}
}
