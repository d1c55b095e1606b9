/*
 * Draws a bobbing marker whose texture shows who holds it: a neutral recolor, one of eight
 * per-player recolors, or one of two team recolors. LoadContent builds every texture once into
 * static arrays that all markers share, recoloring one source texture through a ColorScheme.
 * Update advances a phase timer and removes the marker from the world when the battle's rules are
 * neither domination variant. Draw also skips drawing under other rules. Setting Player to a
 * different value plays a sound cue.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.GameObjects
{
	public class GameObjectiveMarker : ActiveObject
	{
		public GameObjectiveMarker(MutanimalzGame game)
			: base(game)
		{
		}
	}

	public class DominationMarker : GameObjectiveMarker
	{
		private static Texture2D _noneColors;
		private static Texture2D[] _individualColors = new Texture2D[8];
		private static Texture2D[] _teamColors = new Texture2D[2];
		private float _timer;
		private Player _player;

		public Player Player
		{
			get { return _player; }
			set
			{
				// The cue plays only on a real change, so assigning the same player again stays
				// silent.
				if (_player != value)
				{
					_player = value;
					Game.SoundManager.GetCue("Menu_Back").Play();
				}
			}
		}

		public DominationMarker(MutanimalzGame game)
			: base(game)
		{
			Team = GameObjects.Team.None;
		}

		public override void LoadContent()
		{
			base.LoadContent();


			// Only the first marker to load builds the shared textures; every later marker reuses
			// them.
			if (_noneColors == null)
			{
				var source = Game.Content.Load<Texture2D>("Textures/ActiveObjects/BonusMarker");
				var colorScheme = new ColorScheme(Game.Content.Load<Texture2D>("Textures/Mutanimalz/ColorScheme"));
				_noneColors = colorScheme.Replace(source, 24);

				// Slot 0 keeps the unmodified source, while slots 1 to 7 are recolored with scheme
				// index i, so a player's ColorIndex must lie in 0..7.
				_individualColors[0] = source;
				for (int i = 1; i < 8; i++)
				{
					_individualColors[i] = colorScheme.Replace(source, i);
				}

				_teamColors[0] = colorScheme.Replace(source, 10);
				_teamColors[1] = colorScheme.Replace(source, 16);
			}

			// A random starting phase keeps several markers from bobbing in step.
			_timer = Randomizer.GetFloat(0, (float)System.Math.PI * 2.0f);
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

			if (!(Game.BattleScene.GameRules is Mutanimalz.GameRules.DominationGameRules) &&
				!(Game.BattleScene.GameRules is Mutanimalz.GameRules.TeamDominationGameRules))
			{
				World.Remove(this);
			}

			float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
			// The phase advances 0.006 radians per millisecond, so one full bob takes about 1047
			// ms, and it wraps at 2π to stay small.
			_timer += dt * 0.006f;

			if (_timer > (float)System.Math.PI * 2.0f)
				_timer -= (float)System.Math.PI * 2.0f;
		}

		public override void Draw(GameTime gameTime, Vector2 position)
		{
			if (!(Game.BattleScene.GameRules is Mutanimalz.GameRules.DominationGameRules) &&
				!(Game.BattleScene.GameRules is Mutanimalz.GameRules.TeamDominationGameRules))
				return;

			var texture = _noneColors;
			if (_player != null)
			{
				texture = _individualColors[_player.Individual.ColorIndex];
			}

			// The team checks run after the player check, so a team color overrides any player
			// color.
			if (Team == GameObjects.Team.A)
				texture = _teamColors[0];
			if (Team == GameObjects.Team.B)
				texture = _teamColors[1];

			Vector2 pos = Position;
			pos.Y += (float)System.Math.Sin(_timer) * 2.0f;

			// The origin is the bottom centre (half width truncated, full height), so Position
			// marks the marker's base, and the sine moves it up and down by at most 2 pixels.
			Game.SpriteBatch.Draw(texture, pos, null, Color.White, 0.0f, new Vector2((int)(texture.Width * 0.5f), texture.Height), 1.0f, SpriteEffects.None, 0.0f);
		}
	}
}
