/*
 * Fires an egg-cluster projectile that bounces off walls, stops rising when it hits something
 * while moving up, and breaks when it lands while falling. It also expires after 4 seconds. On
 * every update it tests overlap against each Mutanimal that is an enemy of its owner, or against
 * every Mutanimal when it has no owner. The first hit deals damage, stuns the target and removes
 * the projectile. Destroyed leaves an explosion mark cloned from a shared template.
 */
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Mathematics;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.GameObjects;

namespace Mutanimalz.Projectiles
{
	public class Cluster : Projectile
	{
		private Animation _animation;
		/// <summary>
		/// Lifetime in milliseconds; at 16 ms frames, this lasts about 250 updates.
		/// </summary>
		private float _duration = 4000.0f;
		private ParticleEmitter _emitter;
		private ExplosionMark _explosionMarkTemplate;


		public Animation Animation
		{
			get { return _animation; }
			set { _animation = value; }
		}

		public Cluster(MutanimalzGame game)
			: base(game)
		{
			// Uses a 4x4 box centred on the position, and the origin centres the drawing on the
			// same point.
			Body.BoundingBox.Min = new Vector2(-2, -2);
			Body.BoundingBox.Max = new Vector2(2, 2);
			Origin = new Vector2(2, 2);

			// Create particle emitter
			_emitter = new ParticleEmitter();
			_emitter.SpawnRate = 15;
			_emitter.IsActive = true;
		}

		public override void LoadContent()
		{
			_animation = Game.XmlContent.Load<Animation>("Animations/Particles", "Cluster");
			_emitter.ParticleEffect = Game.BattleScene.ParticleEffects.Smoke;

			base.LoadContent();

			_explosionMarkTemplate = new ExplosionMark(Game);
			_explosionMarkTemplate.Texture = Game.Content.Load<Texture2D>("Textures/Particles/ExplosionMarkEgg");
			_explosionMarkTemplate.Time = 3000;
			_explosionMarkTemplate.SetOriginCenter();
		}

		public override object Clone()
		{
			// Building the clone through the constructor gives it its own box and emitter. The
			// animation is copied and played so each clone animates on its own, while the particle
			// effect and mark template are shared.
			Cluster clone = new Cluster(Game);
			clone._animation = new Animation(_animation);
			clone._animation.Play();
			clone._emitter.ParticleEffect = _emitter.ParticleEffect;
			clone._explosionMarkTemplate = _explosionMarkTemplate;

			return clone;
		}

		public override bool CollisionX(Actor other)
		{
			// Reflects horizontal motion so the cluster bounces off walls.
			Body.Velocity.X = -Body.Velocity.X;
			return true;
		}

		public override bool CollisionY(Actor other)
		{
			// A positive Y velocity means falling, so hitting something while falling breaks the
			// egg.
			if (Body.Velocity.Y > 0.0f)
			{
				World.Remove(this);
				Game.SoundManager.GetCue("Hawk_Cluster_Egg_Hits").Play();
			}
			else
			{
				Body.Velocity.Y = 0.0f;
			}

			return true;
		}

		public override void Update(GameTime gameTime)
		{
			_emitter.Position = Position;
			_emitter.Update(gameTime);

			_animation.Update(gameTime);
			base.Update(gameTime);

			// CheckCollision may remove the cluster; the lifetime check below still runs in the
			// same update.
			CheckCollision();

			float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
			_duration -= dt;
			if (_duration < 0.0f)
				World.Remove(this);
		}

		public override void Destroyed()
		{
			// The mark is added only while the cluster still has a world to add it to.
			if (World != null)
			{
				Actor actor = _explosionMarkTemplate.Clone();
				actor.Position = this.Position;
				World.Add(actor);
			}
		}

		public override void Draw(GameTime gameTime, Vector2 position)
		{
			position += Body.Position;

			Vector2 pixelPosition = new Vector2((int)position.X, (int)position.Y);
			_animation.Draw(gameTime, Game.SpriteBatch, pixelPosition, Color, 0, 1.0f, SpriteEffects.None, 0);
		}

		private void CheckCollision()
		{
			foreach (Actor actor in World.Actors)
			{
				// Without an owner, every Mutanimal can be hit; otherwise only the owner's enemies
				// can be hit.
				if (actor is Mutanimal && (Owner == null || OwnerAsMutanimal.IsEnemy(actor)))
				{
					BoundingBox2D thisBox = Body.BoundingBox + this.Body.Position;
					BoundingBox2D actorBox = actor.Body.BoundingBox + actor.Body.Position;
					if (thisBox.Intersects(actorBox))
					{
						actor.TakeDamage(Damage.Hawk_EggCluster, this);

						// If mutanimal, stun it
						if (actor is Mutanimal)
							((Mutanimal)actor).Stun(Damage.Hawk_EggClusterStun);

						World.Remove(this);

						// Stops after the first hit, so one cluster damages at most one target.
						break;
					}
				}
			}
		}
	}
}
