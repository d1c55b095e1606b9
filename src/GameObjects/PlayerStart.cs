/*
 * Runs a spawn and morph pad that cycles through morph types 1 to 3, tinting the pad, its
 * particles and a hologram frame to match the current type. While it is activated, each type lasts
 * a random 10 to 20 seconds and blinks during its final 4 seconds before it changes to a different
 * type. A Mutanimal that overlaps the pad while requesting a morph is pinned to it and morphed to
 * the current type. Spawn places a mutanimal and starts a falling bolt with a widening light cone.
 * Both paths deactivate the pad for a 5 second cooldown. Update drives all the timers, and Draw
 * renders from the resulting state.
 */
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Helpers;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Inventories.PowerUps;
using Mutanimalz.ParticleEffects;
using System;

namespace Mutanimalz.GameObjects
{
	public class PlayerStart : ActiveObject
	{
		// Graphics
		public Texture2D ColoredTexture { get; set; }
		public Texture2D WhiteTexture { get; set; }
		public Animation Holograms { get; set; }

		// Images
		private Texture2D _bolt;
		/// <summary>
		/// Bolt height in world Y; Spawn resets it to 400 above the body, and it then falls toward
		/// the body.
		/// </summary>
		private float _boltPosition = -300;
		private float _coneOpacity = 0.5f;
		/// <summary>
		/// Zero means no type; values 1, 2 and 3 select the Beast, Spikey and Hawk colors and
		/// hologram frames 0, 1 and 2.
		/// </summary>
		private int _morphType;

		// Logic
		private float _cooldown;
		private float _timer;
		private float _changeCooldown;

		// Extra state info
		private bool _colorOff;
		private bool _playSound = true;

		// Particles
		private ParticleEmitter _emitter;

		// Spawn
		private bool _showBolt;
		private float _coneWidth;

		public PlayerStart(MutanimalzGame game)
			: base(game)
		{
			Color = Color.Gray;
			_timer = RandomHelper.GetFloat(0, (float)Math.PI * 2.0f);

			_emitter = new ParticleEmitter(Body);
			_emitter.SpawnRate = 25.0f;
			_changeCooldown = GetChangeTime();
		}

		public override void LoadContent()
		{
			base.LoadContent();

			Holograms = Game.XmlContent.Load<Animation>("Animations/PlayerStart", "Holograms", true);
			WhiteTexture = Game.Content.Load<Texture2D>("Textures/ActiveObjects/MorphPadWhite");
			_bolt = Game.Content.Load<Texture2D>("Textures/Particles/SpawnBolt");

			_emitter.ParticleEffect = Game.BattleScene.ParticleEffects.PlayerStartParticleEffect;
		}

		/// <summary>
		/// Deactivate the object.
		/// </summary>
		/// <param name="actor">Actor that deactivated this object and applied the effect</param>
		public override void Deactivate(Actor actor)
		{
			base.Deactivate(actor);
			// Update counts this down in milliseconds and reactivates the pad with a fresh type
			// once it reaches zero.
			_cooldown = 5000;
			_morphType = 0;
		}

		/// <summary>
		/// Draws random types until one differs from notAllowed, so a type change never repeats the
		/// current type.
		/// </summary>
		public int DetermineSpawnType(int notAllowed)
		{
			int lastType = 0;
			int attempt = 0;

			while (attempt < 25)
			{
				lastType = Randomizer.GetInt(1, 4);

				if (lastType != notAllowed)
					break;
			}

			return lastType;
		}

		public void Spawn(Mutanimal mutanimal)
		{
			// Uses the same 8-pixel lift as Overlapping, so spawned and morphing mutanimals stand
			// at the same spot on the pad.
			mutanimal.Position = Position - new Vector2(0, 8);
			_showBolt = true;
			// Restarts the effect: the bolt begins 400 above the body, and the cone starts at zero
			// width and 0.3 opacity.
			_boltPosition = Body.Position.Y - 400;
			_coneWidth = 0;
			_coneOpacity = 0.3f;
			_playSound = true;
			Deactivate(null);
		}

		public override void Overlapping(Actor actor)
		{
			// A pad in cooldown is not activated, so it ignores morph requests until Update
			// reactivates it.
			if (IsActivated && actor is Mutanimal && ((Mutanimal)actor).IsMorphRequested)
			{
				Mutanimal mutanimal = (Mutanimal)actor;

				// Stick to startpoint
				mutanimal.Position = Position - new Vector2(0, 8);
				mutanimal.Body.Velocity = Vector2.Zero;
				mutanimal.Idle();
				mutanimal.Player.MorphTo(_morphType);
				Deactivate(null);
			}
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
			// Hologram bob phase, advancing at the same 0.006 radians per millisecond rate as
			// other bobbing objects.
			_timer += dt * 0.006f;

			// Update cooldown
			if (_cooldown > 0)
				_cooldown -= dt;

			// Return from cooldown safely
			if (_cooldown <= 0 && !IsActivated)
			{
				// Show!
				Activate(null);
				// Passing 0 puts no restriction on the first type after a cooldown.
				_morphType = DetermineSpawnType(0);
				_changeCooldown = GetChangeTime();
			}

			// Update change cooldown
			if (IsActivated)
			{
				// Update change cooldown
				_changeCooldown -= dt;

				// Blink
				int offset = (int)_changeCooldown / 250;
				if (offset < 16)
					_colorOff = (offset % 2) == 0;
				else
					_colorOff = false;

				// Change?
				if (_changeCooldown <= 0.0f)
				{
					_morphType = DetermineSpawnType(_morphType);
					_changeCooldown = GetChangeTime();
				}
			}
			else
			{
				_colorOff = false;
			}

			// Change color
			Color = Color.Gray;
			_emitter.IsActive = false;

			// Respect cooldown
			if (_cooldown <= 0)
			{
				if (_morphType == 1)
					Color = ColorHelper.BeastColor;
				if (_morphType == 2)
					Color = ColorHelper.SpikeyColor;
				if (_morphType == 3)
					Color = ColorHelper.HawkColor;

				Holograms.FrameIndex = _morphType - 1;
				_emitter.IsActive = true;
			}

			// Update emitter
			_emitter.Update(gameTime);

			// Update bolt
			if (_showBolt)
			{
				// Increase width
				if (_coneWidth < 12)
					_coneWidth += dt * 0.15f;
				else
					_coneWidth = 12;

				// The bolt's visibility is decided before it moves, so the bolt stays drawn for
				// one more frame after it reaches the body.
				_showBolt = _boltPosition < Body.Position.Y;

				// The bolt falls 1 pixel per millisecond, and the spawn sound plays once when the
				// bolt gets within 20 pixels of the body.
				_boltPosition += dt;
				if (_boltPosition > Body.Position.Y - 20 && _playSound)
				{
					_playSound = false;
					Game.SoundManager.GetCue("Spawn").Play();
				}
				else
				{
					// The clamp runs only on frames that do not play the sound.
					if (_boltPosition > Body.Position.Y)
						_boltPosition = Body.Position.Y;
				}
			}
			else
			{
				// Decrease opacity
				if (_coneOpacity > 0)
				{
					// Fading at 0.0005 per millisecond, a cone at 0.3 opacity disappears in about
					// 600 ms; a slight negative overshoot is reset to zero on the next frame.
					_coneOpacity -= dt * 0.0005f;
				}
				else
					_coneOpacity = 0;
			}
		}

		public override void Draw(GameTime gameTime, Vector2 position)
		{
			base.Draw(gameTime, position);

			// The pad and hologram are drawn only after ColoredTexture has been assigned, and
			// LoadContent does not assign it.
			if (ColoredTexture != null)
			{
				position += Body.Position;
				Vector2 pixelPosition = new Vector2((int)position.X, (int)position.Y);

				// Draw pad
				Color color = this.Color;
				Game.SpriteBatch.Draw(ColoredTexture, pixelPosition, null, color, Body.Rotation, Origin, 1.0f, SpriteEffects.None, 0.0f);

				if (_colorOff)
				{
					Game.SpriteBatch.Draw(WhiteTexture, pixelPosition, null, Color.White * 0.8f, Body.Rotation, Origin, 1.0f, SpriteEffects.None, 0.0f);
				}

				// Draw hologram
				if (_morphType > 0)
				{
					if (_colorOff)
						color = Color.White;

					// The hologram floats 34 pixels above the pad and bobs 2 pixels up and down.
					float up = (float)Math.Sin(_timer) * 2.0f - 34;
					color = ColorHelper.AddBrightness(color, 0.3f);
					// The tint is brightened, set to 0.6 alpha, and then scaled by 0.8 overall.
					color = ColorHelper.SetAlpha(color, 0.6f) * 0.8f;
					Holograms.Draw(gameTime, Game.SpriteBatch, position + new Vector2(0, (int)up), color, 0, 1.0f, SpriteEffects.None, 0.0f);
				}
			}

			// Draw cone
			if (_coneOpacity > 0)
			{
				// The cone is a 400-pixel-tall column that ends 4 pixels above the body and is
				// twice the cone width across.
				Game.SpriteBatch.Draw(
					TextureHelper.WhitePixel,
					new Rectangle((int)(Body.Position.X - _coneWidth), (int)Body.Position.Y - 400 - 4, (int)(_coneWidth * 2), 400),
					Color.White * _coneOpacity);
			}

			// Draw bolt
			if (_showBolt)
			{
				// Anchors the bolt by its bottom centre at the bolt height; a dimmer copy drawn 30
				// pixels higher acts as a trail.
				Vector2 pos = new Vector2((int)Body.Position.X, (int)_boltPosition) - new Vector2((int)(_bolt.Width * 0.5f), _bolt.Height);
				Game.SpriteBatch.Draw(_bolt, pos - new Vector2(0, 30), Color.White * 0.5f);
				Game.SpriteBatch.Draw(_bolt, pos, Color.White * 0.9f);
			}
		}

		public float GetChangeTime()
		{
			// Returns a duration between 10000 and 20000 milliseconds.
			return Randomizer.GetFloat(1000 * 10, 1000 * 20);
		}
	}
}
