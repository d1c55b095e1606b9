/*
 * Runs a hazard that waits below the ground line at y 400 for a random 1 to 12 seconds. It then
 * shakes the screen as a warning, leaps up at a random X, hangs at the top of its arc and drops
 * back down. Update is a state machine driven by IsActivated and the warning and freeze timers.
 * While the worm is out, CheckCollisions eats, knocks back, kills or deflects whatever touches its
 * boxes, and Draw renders a swaying column of segments under the head.
 */
#region Using Statements
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Mathematics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using Mutanimalz.GameObjects;
using Mutanimalz.Projectiles;
using Mutanimalz.Earthquakes;
#endregion

namespace Mutanimalz.ActiveObjects
{
	public class Worm : ActiveObject
	{
		#region Constructors
		public Worm(MutanimalzGame game)
			: base(game)
		{
		}
		#endregion

		#region Properties
		private Animation _head;
		private Animation _body;
		/// <summary>
		/// Sway phase in radians; it falls by 10 radians per second and is wrapped back into 0 to
		/// 2π.
		/// </summary>
		private float _swingTimer;

		private float _nextAttackTimer;
		private bool _hasMutanimal;
		/// <summary>
		/// Pause at the top of the arc in milliseconds, reset to 500 at each launch.
		/// </summary>
		private float _freezeTimer = 500;
		/// <summary>
		/// Overwritten with 1000 each time an attack starts.
		/// </summary>
		private float _warningTimer = 2000;
		private bool _needsToBeAdded = true;

		public IParticleEffect _warning;
		public IParticleEffect _attack;
		private ParticleEmitter _emitter = new ParticleEmitter();

		/// <summary>
		/// Relative to Position, from 50 above the head to 800 below it, so it covers the whole
		/// column the worm occupies.
		/// </summary>
		private BoundingBox2D _damageBox = new BoundingBox2D(-40, -50, 40, 800);
		/// <summary>
		/// Mouth zone: the 60 units just above Position. It is tested before the damage box, so a
		/// swallowed Mutanimal is not also knocked back.
		/// </summary>
		private BoundingBox2D _eatBox = new BoundingBox2D(-30, -60, 30, 0);
		#endregion

		#region Methods

		public override void LoadContent()
		{
			_head = Game.XmlContent.Load<Animation>("Animations/Worm", "Head");
			_body = Game.XmlContent.Load<Animation>("Animations/Worm", "Body");

			_attack = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/Worm", "Attack");
			_warning = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/Worm", "Warning");

			_attack.Pool = Game.ParticlePool;
			_warning.Pool = Game.ParticlePool;
			
			_attack.Clear();
			_warning.Clear();

			_emitter.ParticleEffect = _attack;
			_emitter.SpawnRate = 10;
			_emitter.IsActive = true;
			_emitter.Position.Y = 200;

			// Choosing a first spot and countdown here makes the first attack come 1 to 12 seconds
			// after loading.
			SetNextPosition();
			SetNextAttackTimer();

			base.LoadContent();
		}

		private void SetNextAttackTimer()
		{
			_nextAttackTimer = Randomizer.GetFloat(1000, 12000);
		}

		private void SetNextPosition()
		{
			Body.Position.X = Randomizer.GetFloat(50, 590);
			Body.Position.Y = 400;
		}

		public override void Update(GameTime gameTime)
		{
			// Both effects are added to the battle world once, on the first Update.
			if (_needsToBeAdded)
			{
				Game.BattleScene.World.ParticleEffects.Add(_attack);
				Game.BattleScene.World.ParticleEffects.Add(_warning);
				_needsToBeAdded = false;
			}

			float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
			if (!IsActivated)
			{
				// Timer till next attack
				if (_nextAttackTimer > 0)
					_nextAttackTimer -= dt;

				if (_nextAttackTimer <= 0 && !IsActivated)
				{
					IsActivated = true;
					// The X is picked before the warning so the warning particles appear where the
					// worm will surface.
					SetNextPosition();
					_warningTimer = 1000;
					_emitter.ParticleEffect = _warning;

					Game.SoundManager.GetCue("earthquake").Play();
					Game.BattleScene.Earthquake.Push(new EarthquakeX(3, 1000, 0.06f));
				}
			}
			else
			{
				// Warning period
				if (_warningTimer > 0)
				{
					_warningTimer -= dt;
					if (_warningTimer <= 0)
					{
						Body.Position.Y = 400;
						// Velocity gains 500 units per second squared in the step below, so -550
						// rises about 302 units in 1.1 seconds and peaks near y 97.
						Body.Velocity.Y = -550;
						_freezeTimer = 500;
						_head.FrameIndex = 0;	// Open mouth
						_emitter.ParticleEffect = _attack;

						Game.SoundManager.GetCue("Worm").Play();
					}
				}
				else
				{
					// Freeze at top
					if (_freezeTimer > 0 && Body.Velocity.Y > 0)
					{
						// Entered on the frame after the velocity turns positive at the apex.
						// Velocity is not integrated here, so the worm hangs still for 500 ms.
						_freezeTimer -= dt;
						_emitter.ParticleEffect = _warning;

						if (_freezeTimer <= 0)
						{
							Game.SoundManager.GetCue("earthquake").Play();
							Game.BattleScene.Earthquake.Push(new EarthquakeY(3, 1000, 0.06f));
						}
					}
					// Updown
					else
					{
						_emitter.ParticleEffect = _attack;

						// Store old velocity
						Vector2 direction = Body.Velocity;

						Body.Velocity.Y += 0.5f * dt;
						Body.Position += Body.Velocity * dt * 0.001f;

						// Is falling and worm hits ground
						if (Body.Velocity.Y > 0 && direction.Y <= 0)
						{
							// The sign change from rising to falling happens at the apex, so the
							// mouth shuts there. Any Mutanimal in the eat box from then on is
							// killed.
							_head.FrameIndex = 1;	// Close mouth
							if (_hasMutanimal)
								Game.SoundManager.GetCue("KrokSnapKill").Play();
							Game.SoundManager.GetCue("WormEat").Play();
						}
					}

					// Back under the ground, deactivate
					if (Body.Position.Y > 400)
					{
						// Runs on every frame of the rise and fall. A new random countdown starts
						// here, so the next attack follows 1 to 12 seconds after the worm sinks.
						IsActivated = false;
						SetNextAttackTimer();
						Game.BattleScene.Earthquake.Push(new EarthquakeY(5));
						_hasMutanimal = false;
					}

					CheckCollisions();
				}
			}

			_emitter.IsActive = IsActivated;
			_emitter.Position.Y = 284;
			_emitter.Position.X = Position.X;
			// Emits at a fixed height of 284 below the worm's X, and only while activated.
			_emitter.Update(gameTime);

			// Swing tick
			_swingTimer -= dt * 0.01f;

			if (_swingTimer < 0)
				_swingTimer += MathHelper.TwoPi;

			base.Update(gameTime);
		}

		/// <summary>
		/// Scans every actor each frame. Mutanimals are tested against the mouth first and the
		/// damage box otherwise, other damageable actors die on contact, and projectiles are
		/// handled by kind.
		/// </summary>
		private void CheckCollisions()
		{
			// Detect actors on ground/air
			foreach (Actor actor in World.Actors)
			{
				if (actor is Mutanimal)
				{
					Mutanimal m = (Mutanimal)actor;

					// Eat him?
					BoundingBox2D mouth = _eatBox + Position;
					if (mouth.Intersects(m.Body.BoundingBox + m.Body.Position))
					{
						// Held stunned for 10 seconds and pinned 20 units above Position each
						// frame, but killed only once the mouth frame is 1.
						m.Stun(10000);
						m.Player.IsTeleporting = true;
						m.Position = Position + new Vector2(0, -20);

						if (_head.FrameIndex == 1)
						{
							m.Player.IsTeleporting = false;
							m.Killed(this);
						}

						_hasMutanimal = true;
					}
					else
					{
						// Only stun
						BoundingBox2D aabb = _damageBox + Position;
						if (aabb.Intersects(m.Body.BoundingBox + m.Body.Position))
						{
							// Contact does 50 damage, stuns for a second and throws the Mutanimal
							// 400 units per second away from the worm's X and 300 upward; an equal
							// X throws it right.
							m.TakeDamage(50, this);
							m.Stun(1000);
							float velo = 400;
							if (m.Body.Position.X < Position.X)
								m.Body.Velocity.X = -velo;
							else
								m.Body.Velocity.X = velo;

							m.Body.Velocity.Y = -300;
						}
					}
				}
				// Can receive damage
				else if(actor.CanTakeDamage)
				{
					BoundingBox2D aabb = _damageBox + Position;
					if (aabb.Intersects(actor.Body.BoundingBox + actor.Body.Position))
					{
						actor.Killed(this);
					}
				}
				// Projectile
				else if (actor is Projectile)
				{
					Projectile p = (Projectile)actor;
					BoundingBox2D aabb = _damageBox + Position;
					if (aabb.Intersects(actor.Body.BoundingBox + actor.Body.Position))
					{

						// Shockwaves vanish, spikes bounce only while deadly, and eggs get the
						// horizontal collision response.
						if (p is Shockwave)
							World.Remove(p);
						else if (p is Spike)
						{
							Spike s = (Spike)p;
							if (s.IsDeadly)
							{
								s.Spin();
								p.CollisionX(this);
							}
						}
						else if (p is Egg)
						{
							p.CollisionX(this);
						}
					}
				}
			}
		}

		public override void Draw(GameTime gameTime, Vector2 position)
		{
			Vector2 pos = Position + position;
			pos.X = (int)pos.X;
			pos.Y = (int)pos.Y;

			float amplitude = 5;
			float offset = 1f;

			// Body

			for(int i = 8; i >= 0; i--)
			{
				// Segments go from i = 8, 208 units down, up to i = 0, so each higher one overlaps
				// the one below. Each is 1 radian further along a sine of 5 units.
				float swingX = (float)Math.Sin(_swingTimer + offset * i) * amplitude;
				_body.Draw(gameTime, Game.SpriteBatch, pos + new Vector2(swingX, i * 26), SpriteEffects.None, 0);
			}

			// Head

			float headSwingX = (float)Math.Sin(_swingTimer - offset) * amplitude;
			// Phase -1 continues the segment sequence as index -1, and the head is drawn last so
			// it sits on top.
			_head.Draw(gameTime, Game.SpriteBatch, pos + new Vector2(headSwingX, 0), SpriteEffects.None, 0);

			base.Draw(gameTime, position);
		}
		#endregion
	}
}
