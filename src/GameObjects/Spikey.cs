/*
 * Implements one Mutanimal with three abilities, all run from Update. AttackA opens a volley
 * window in which spikes fire one per interval along a spread of angles. Pressing Down on the
 * ground starts a timed dig that grows a Plant, and only one unready plant may exist at a time.
 * AttackB curls into a ball that halves damage, bounces off walls and hurts enemies it touches,
 * then unrolls after six hits or on a second press. IsAttacking doubles as the lock that keeps
 * these abilities from overlapping.
 */
#region Using Statements
using System;

using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Particles;
using Bismuth.Framework.Physics;
using Bismuth.Framework.Mathematics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Inventories;
using Mutanimalz.Projectiles;
#endregion

namespace Mutanimalz.GameObjects
{
	/// <summary>
	/// This Mutanimal shoots a spread of spikes, can curl up into a defensive ball and can dig
	/// into the ground to grow a deadly poison plant at its position.
	/// </summary>
	public class Spikey : Mutanimal
	{
		#region Constructors
		public Spikey(MutanimalzGame game, Player player, int index)
			: base(game, player, index)
		{
			BaseInfo = new SpikeyInfo();
			// A box 16 wide and 20 tall, with the body position at its bottom centre.
			Body.BoundingBox.Min = new Vector2(-8, -20);
			Body.BoundingBox.Max = new Vector2(8, 0);

			_digParticleEmitter.IsActive = false;
		}
		#endregion

		#region Private Fields
		private Spike _spikeTemplate;
		private Plant _plantTemplate;
		/// <summary>
		/// Milliseconds until the next spike of the current volley.
		/// </summary>
		private float _spikeCooldown;
		/// <summary>
		/// Spikes already fired in the volley; it also sets each spike's angle.
		/// </summary>
		private int _spikeIndex;
		/// <summary>
		/// Spikes fire only while this is positive, and a new volley needs it at zero or below.
		/// </summary>
		private float _shootCooldown;
		/// <summary>
		/// Hits left before the ball unrolls on its own.
		/// </summary>
		private int _defenceCounter;
		private ParticleEmitter _digParticleEmitter = new ParticleEmitter();
		private float _digTime;
		/// <summary>
		/// Last plant grown. A new dig is refused until it is ready or has left the world.
		/// </summary>
		private Plant _currentPlant;
		#endregion
		#region Properties

		public Animation ShootAnimation { get; set; }
		public Animation DodgeAnimation { get; set; }
		public Animation DigAnimation { get; set; }
		public Animation FoldInAnimation { get; set; }
		public Animation FoldOutAnimation { get; set; }

		public bool IsDefenceMode { get; private set; }
		public bool IsFolding { get; private set; }
		public bool IsDigging { get; private set; }

		public SpikeyInfo Info
		{
			get { return BaseInfo as SpikeyInfo; }
		}
		#endregion


		#region Methods
		public override void ChangeColor()
		{
			int colorIndex = Player.Individual.GetColorIndex(Team);
			ColorScheme playerColors = new ColorScheme(Game.Content.Load<Texture2D>("Textures/Mutanimalz/ColorScheme"));

			Portrait = playerColors.Replace(Game.Content.Load<Texture2D>("Textures/HUD/Portrait2"), colorIndex);

			// Every animation gets the texture recolored from Idle's. This method reads
			// _plantTemplate, so it needs LoadContent to have run first.
			Texture2D texture = playerColors.Replace(IdleAnimation.Texture, colorIndex);
			IdleAnimation.Texture = texture;
			RunAnimation.Texture = texture;
			JumpAnimation.Texture = texture;
			FallAnimation.Texture = texture;
			ShootAnimation.Texture = texture;
			HitAnimation.Texture = texture;
			DodgeAnimation.Texture = texture;
			DigAnimation.Texture = texture;
			FoldInAnimation.Texture = texture;
			FoldOutAnimation.Texture = texture;

			Texture2D plantTexture = playerColors.Replace(_plantTemplate.GrowAnimation.Texture, colorIndex);
			_plantTemplate.GrowAnimation.Texture = plantTexture;
			_plantTemplate.ExplodeAnimation.Texture = plantTexture;
		}

		public override void LoadContent()
		{
			base.LoadContent();

			IdleAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "Idle", true);
			RunAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "Run", true);
			JumpAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "Jump", true);
			FallAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "Fall", true);
			ShootAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "Shoot", true);
			HitAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "Hit", true);
			DodgeAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "Dodge", true);
			DigAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "Dig", true);
			FoldInAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "FoldIn", true);
			FoldOutAnimation = Game.XmlContent.Load<Animation>("Animations/Spikey", "FoldOut", true);

			GlowTexture = Game.Content.Load<Texture2D>("Textures/Mutanimalz/SpikeyGlow");
			
			ChangeAnimation(IdleAnimation);

			// Create a template of this Mutanimal's projectile
			_spikeTemplate = new Spike(Game);
			_spikeTemplate.LoadContent();

			// Plant template
			_plantTemplate = new Plant(Game);
			_plantTemplate.LoadContent();

			// Dig particle effect
			_digParticleEmitter.ParticleEffect = Game.XmlContent.Load<IParticleEffect>("ParticleEffects/Stomp", "Stomp");
			_digParticleEmitter.ParticleEffect.Pool = Game.ParticlePool;
			// The Contains check keeps the effect from being listed twice.
			if (!Game.BattleScene.World.ParticleEffects.Contains(_digParticleEmitter.ParticleEffect))
				Game.BattleScene.World.ParticleEffects.Add(_digParticleEmitter.ParticleEffect);
		}

		public override void Reset()
		{
			base.Reset();

			IsDefenceMode = false;
			IsDigging = false;
			IgnoreAnimationChange = false;
		}

		public override void MorphBegin()
		{
			// If it is morphing away from Spikey, destroy all active plants
			if (this != Player.MorphToMutanimal)
				DestroyAllPlants();

			base.MorphBegin();
		}

		public override void TakeDamage(float amount, Actor other)
		{
			// Any damage cancels a dig in progress without growing a plant.
			IsDigging = false;
			if (!IsStunned)
			{
				if (IsDefenceMode)
				{
					// No knockback during defence mode
					Game.SoundManager.GetCue("Spiky_Rolled_TakeDamage").Play();

					// Each hit taken while rolled up uses one of the six defence hits.
					_defenceCounter--;
					if (_defenceCounter <= 0)
						FoldOut();

					// The points effect is picked before the base call runs.
					DamagePointsParticleEffect = Scene.ParticleEffects.DefenceParticleEffect;
				}
				else
				{
					DamagePointsParticleEffect = Scene.ParticleEffects.LoosePointsParticleEffect;
				}
			}

			base.TakeDamage(amount, other);

			if (HealthPoints > 0)
				Game.SoundManager.GetCue("Spiky_Hurts").Play();
		}

		public override float ReduceDamage(float amount, Actor other)
		{
			if (IsDefenceMode)
				amount *= 0.5f;

			return base.ReduceDamage(amount, other);
		}

		public override void Killed(Actor other)
		{
			base.Killed(other);

			Game.SoundManager.GetCue("Spiky_Deaths").Play();

			DestroyAllPlants();
		}

		public override void Update(GameTime gameTime)
		{
			float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

			// Set cooldown
			if (_shootCooldown > 0)
				_shootCooldown -= dt;

			// Handle shooting
			if (IsAttacking && !IsDefenceMode && !IsDigging)
			{
				// The volley ends when the window lapses or SpikeCount spikes are out, whichever
				// comes first, so SpikeCount times SpikeInterval must fit inside ShootCooldown for
				// every spike to fire.
				if (_shootCooldown > 0 && _spikeIndex < Info.SpikeCount)
				{
					if (_spikeCooldown > 0)
						_spikeCooldown -= dt;

					if (_spikeCooldown <= 0)
					{
						// Shoot.
						ShootSpike();
						_spikeCooldown = Info.SpikeInterval;
						_spikeIndex++;
					}
				}
				else
				{
					// No more spikes.
					IsAttacking = false;
				}
			}

			// Handle digging
			if (IsDigging)
			{
				_digTime -= dt;

				if (_digTime <= 0)
				{
					IsDigging = false;
					IsAttacking = false;

					// When the dig finishes, the plant appears at Position with this Spikey as
					// Owner, so DestroyAllPlants can find it later.
					Plant plant = (Plant)_plantTemplate.Clone();
					plant.Damage = Damage.Spikey_PlantDamage;
					plant.Owner = this;
					plant.Position = Position;
					World.Add(plant);
					_currentPlant = plant;
				}

				ChangeAnimation(DigAnimation);
				// On the finishing frame IsDigging is already false, but the rest of the block
				// still runs once.
				_digParticleEmitter.SpawnRate = Info.DigTime / 5f;
				_digParticleEmitter.IsActive = true;
				_digParticleEmitter.Position = Position;
				_digParticleEmitter.Rotation = MathHelper.PiOver4;
				// π/4 aims the dirt one way; facing right subtracts π/2, giving -π/4.
				if (Direction == Direction.Right)
					_digParticleEmitter.Rotation -= MathHelper.PiOver2;
				
				ApplyDrag();
				_digParticleEmitter.Update(gameTime);
			}


			if (Player.Input.Down.IsPressedOnce && Movement == Movement.Ground && !IsAttacking && !Player.IsMorphing && !Player.IsTeleporting)
			{
				// Digging is allowed with no plant, once the last plant is ready, or once it has
				// been removed.
				if (_currentPlant == null || _currentPlant.IsReady || _currentPlant.World == null)
				{
					_digTime = Info.DigTime;
					// Ten frames spread over the dig: DigTime 1000 gives 10 fps, and 2000 gives 5
					// fps.
					DigAnimation.FPS = (1000 / 100f) / (_digTime / 1000f);
					IsAttacking = true;
					IsDigging = true;
					Body.Velocity.X = 0;
				}
			}

			// Defence
			if (IsDefenceMode)
			{
				// Holding IsAttacking blocks new volleys and digs while rolled up.
				IsAttacking = true;

				// The ball hurts enemies only once the fold-in has finished.
				if (FoldInAnimation.State == AnimationState.Finished)
					CheckCollision();

				if (FoldOutAnimation.State == AnimationState.Finished)
				{
					IsDefenceMode = false;
					IsAttacking = false;
					IgnoreAnimationChange = false;
				}
			}

			base.Update(gameTime);
		}

		public void DestroyAllPlants()
		{
			if (World != null)
			{
				foreach (Actor actor in World.Actors)
				{
					if (actor is Plant && ((Plant)actor).Owner == this)
						((Plant)actor).Destroy();
				}
			}
		}

		public override void AttackA()
		{
			if (!IsAttacking && _shootCooldown <= 0)
			{
				if (Movement == Movement.Ground)
				{
					// Do not move while shooting
					Body.Velocity.X = 0;
					Body.Force.X = 0;
				}

				ChangeAnimation(ShootAnimation);
				IsAttacking = true;
				_shootCooldown = Info.ShootCooldown;
				_spikeCooldown = 0;
				_spikeIndex = 0;
			}
		}

		public override void AttackB()
		{
			// Start defence
			if (!IsAttacking && !IsStunned && !IsDefenceMode)
			{
				_defenceCounter = 6;
				FoldIn();
				Game.SoundManager.GetCue("Spiky_Rollsup").Play();
			}
			// Stop defence
			else if (IsDefenceMode)
			{
				FoldOut();
			}
		}

		private void FoldIn()
		{
			IsDefenceMode = true;
			FoldInAnimation.Reset();
			// Resetting the fold-out matters because Update ends defence when it reads Finished; a
			// stale state would end it at once.
			FoldOutAnimation.Reset();
			ChangeAnimation(FoldInAnimation);
			// Locks the animation so movement code cannot replace the fold animations.
			IgnoreAnimationChange = true;
		}

		private void FoldOut()
		{
			IgnoreAnimationChange = false;
			// The lock is lifted just long enough to switch to the fold-out, then set again until
			// that animation finishes.
			ChangeAnimation(FoldOutAnimation);
			IgnoreAnimationChange = true;
		}

		private void ShootSpike()
		{
			Game.SoundManager.GetCue("Spiky_Shoots").Play();

			// Spread the spikes between the minimum and maximum angle
			float minRotation = MathHelper.PiOver2 + 0.1f;
			float maxRotation = MathHelper.Pi - 1f;
			// Example with SpikeCount 3: angles are 1.671, 1.906 and 2.142 radians, pointing up
			// and left. Facing right mirrors them to 1.471, 1.236 and 1.0.
			float rotation = minRotation + _spikeIndex * (maxRotation - minRotation) / (Info.SpikeCount - 1);
			if (Direction == Mutanimalz.GameObjects.Direction.Right)
				rotation = MathHelper.Pi - rotation;

			Vector2 direction;
			direction.X = (float)Math.Cos(rotation);
			// Sine is negated because screen Y grows downward, so the spikes fly upward.
			direction.Y = -(float)Math.Sin(rotation);

			Spike spike = (Spike)_spikeTemplate.Clone();
			spike.Position = new Vector2(Position.X, Position.Y - 4);
			spike.Body.Velocity = direction * 460;
			spike.Owner = this;

			// Poison is attached only when the info gives it a duration.
			if (Info.PoisonDuration > 0)
			{
				Poison poison = new Poison(Game);
				poison.Attacker = this;
				poison.Duration = Info.PoisonDuration;
				poison.DamageAmount = Info.PoisonDamage;
				poison.TakeDamageRate = Info.PoisonRate;
				spike.HitApplication = poison;
			}

			World.Add(spike);
		}

		public void CheckCollision()
		{
			foreach (Actor actor in World.Actors)
			{
				if (IsEnemy(actor))
				{
					BoundingBox2D aabb = Body.BoundingBox + Body.Position;
					BoundingBox2D other = actor.Body.BoundingBox + actor.Body.Position;

					if (aabb.Intersects(other))
					{
						actor.TakeDamage(Damage.Spikey_Defence, this);

						if (actor is Mutanimal)
						{
							((Mutanimal)actor).Stun(Damage.Spikey_DefenceStun);

							// Runs every frame of contact, so each such frame uses one defence
							// hit.
							_defenceCounter--;
							if (_defenceCounter <= 0)
								FoldOut();
						}

						// Enemies are pushed 200 away and the ball recoils 150 the other way. An
						// equal X pushes neither.
						if (actor.Body.Position.X < Body.Position.X)
						{
							actor.Body.Velocity.X = -200;
							Body.Velocity.X = 150;
						}

						if (actor.Body.Position.X > Body.Position.X)
						{
							actor.Body.Velocity.X = 200;
							Body.Velocity.X = -150;
						}
					}
				}
			}
		}

		public override bool CollisionX(Actor other)
		{
			bool result = base.CollisionX(other);

			if (IsDefenceMode)
			{
				if (Body.Velocity.X > 50f || Body.Velocity.X < -50f)
					Game.SoundManager.GetCue("Landing").Play();

				// The rolled-up ball bounces off walls, keeping 80 percent of its speed; the sound
				// plays only above 50.
				Body.Velocity.X *= -0.8f;
				result = true;
			}

			return result;
		}

		public override bool CollisionY(Actor other)
		{
			bool result = base.CollisionY(other);

			if (IsDefenceMode)
			{
				if (Body.Velocity.Y > 20f || Body.Velocity.Y < -20f)
					Game.SoundManager.GetCue("Landing").Play();

				// Example: landing at 300 bounces up at 240, with horizontal speed cut to 70
				// percent.
				Body.Velocity.Y *= -0.8f;
				Body.Velocity.X *= 0.7f;
				result = true;
			}

			return result;
		}
		#endregion
	}
}
