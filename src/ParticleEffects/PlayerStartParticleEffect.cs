/*
 * Emits small particles that rise from a PlayerStart pad, tinted a little brighter than the pad's
 * current Color. Spawn casts the emitter's parent owner to PlayerStart, so this effect works only
 * on emitters attached to a pad's body. A single 1x1 white texture is created once and shared by
 * every instance. Each particle brightens as it rises and fades out over its last second.
 */
using Bismuth.Framework.Helpers;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.GameObjects;

namespace Mutanimalz.ParticleEffects
{
	public class PlayerStartParticleEffect : BasicParticleEffect
	{
		private static Texture2D _pixel;

		public PlayerStartParticleEffect(Game game)
		{
			if (_pixel == null)
			{
				_pixel = new Texture2D(game.GraphicsDevice, 1, 1);
				_pixel.SetData(new Color[1] { Color.White });
			}

			SpawnCount = new RandomInt(1);
			SpawnPosition = new RandomVector2(
				new Vector2(-11, -11),
				new Vector2(11, -11));
			InitialVelocity = new RandomFloat(-2, -30);
			Duration = new RandomFloat(1500);
		}

		protected override void Spawn(ParticleEmitter emitter, Particle particle)
		{
			PlayerStart start = (PlayerStart)emitter.Parent.Owner;
			particle.AngularVelocity = 0;
			particle.Rotation = 0;
			particle.Position = emitter.WorldPosition + SpawnPosition.GetValue();
			// A negative Y velocity moves the particle upward at between 2 and 30 pixels per
			// second.
			particle.Velocity = new Vector2(0, InitialVelocity.GetValue());
			particle.Duration = Duration.GetValue();
			particle.Timer = 0;
			// Adds 0.2 to every channel, including alpha.
			particle.Color = start.Color.ToVector4() + new Vector4(0.2f, 0.2f, 0.2f, 0.2f);
			particle.Scale = 1.0f;
		}

		protected override void Update(GameTime gameTime, Particle particle)
		{
			float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
			particle.Velocity += Gravity * dt;
			particle.Position += particle.Velocity * dt * 0.001f;
			particle.Rotation += particle.AngularVelocity * dt * 0.001f;
			// Particles brighten by 0.5 per channel per second.
			particle.Color += new Vector4(0.0005f) * dt;
			// The factor is the remaining time divided by 1000, clamped; with a 1500 ms duration,
			// it stays at 1 until 500 ms and is 0.5 at 1000 ms. It multiplies the color again on
			// every frame, so the fade compounds.
			particle.Color *= MathHelper.Clamp((particle.Duration - particle.Timer) / 1000.0f, 0.0f, 1.0f);
		}

		protected override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, Particle particle)
		{
			// A dim 3x4 halo is offset 1 pixel left, so the full-brightness 1x2 core drawn 1 pixel
			// lower sits at its centre.
			Vector2 haloPosition = new Vector2((int)particle.Position.X - 1, (int)particle.Position.Y);
			Vector4 haloColor = particle.Color;
			haloColor *= 0.2f;
			spriteBatch.Draw(_pixel, haloPosition, null, new Color(haloColor), particle.Rotation, Vector2.Zero, new Vector2(3, 4), SpriteEffects.None, 0.0f);

			Vector2 corePosition = new Vector2((int)particle.Position.X, (int)particle.Position.Y + 1);
			spriteBatch.Draw(_pixel, corePosition, null, new Color(particle.Color), particle.Rotation, Vector2.Zero, new Vector2(1, 2), SpriteEffects.None, 0.0f);
		}
	}
}
