/*
 * A menu scene that shows the world maps as pages of 3-by-3 preview tiles and lets the player pick
 * one. LoadContent sorts the maps by title, moves a "Random" entry to slot 4, loads the previews
 * and binds nine child visuals of a storyboard root to the grid. Update moves the cursor (_x, _y)
 * only while the current page storyboard is Ready. Crossing a page edge refills the preview and
 * map matrices and plays the Next or Prev storyboard. UpdateItems copies the new textures onto
 * tiles only once they have slid past x -60, which hides the change during the slide. Enter
 * resolves "Random" to a concrete map, loads it and switches to BattleScene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bismuth.Framework;
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Storyboarding;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Mutanimalz.Assets;
using Mutanimalz.Audio;
using Mutanimalz.SceneTransitions;

namespace Mutanimalz.Scenes
{
	public class WorldSelectionScene : Bismuth.Framework.SceneFramework.GameScene
	{
		public MutanimalzGame Game { get; private set; }

		public MenuInput Input { get; private set; }
		public Texture2D Background { get; private set; }

		private WorldMaps _worldMaps;
		private GameVisual[] _gameVisuals = new GameVisual[5];
		Texture2D[] _previews;
		/// <summary>
		/// The grids are indexed [row, column] and describe the visible page; a null map entry
		/// marks an empty slot.
		/// </summary>
		private Texture2D[,] _previewMatrix = new Texture2D[3, 3];
		private GameVisual[,] _gameVisualMatrix = new GameVisual[3, 3];
		private WorldMapInfo[,] _mapInfoMatrix = new WorldMapInfo[3, 3];
		private String[,] _titleMatrix = new String[3, 3];

		private int _pageIndex;
		private int _lastPageIndex;
		/// <summary>
		/// Cursor column and row, starting on the middle tile.
		/// </summary>
		private int _x = 1;
		private int _y = 1;

		private Storyboard _nextStoryboard;
		private Storyboard _prevStoryboard;
		private Storyboard _currentStoryboard;
		private Storyboard _arrowStoryboard;
		private bool _inTransit;
        public SoundElement Music_Theme;

        private SpriteFont _font;
        private GameVisual _root;
        private Texture2D _backTexture;

		public WorldSelectionScene(MutanimalzGame game)
			: base(game.SceneManager)
		{
			Game = game;
		}


		public override void LoadContent()
		{
            Music_Theme = Game.SoundManager.GetElement("Music_Theme");

		    _backTexture = Game.Content.Load<Texture2D>("Textures/Menu/B");

			Input = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");
			Background = Game.Content.Load<Texture2D>("Textures/Menu/Background");

            _worldMaps = Game.XmlContent.Load<WorldMaps>("WorldMaps", "WorldMaps");
		    // The Random slot and the page layout below both rely on this title order.
		    _worldMaps.Maps = _worldMaps.Maps.OrderBy(m => m.Title).ToArray();

            const int maxMapCount = 5;

		    var lastIndex = _worldMaps.Maps.Length - 1;
		    WorldMapInfo randomMap = null;
		    // Walks down from the end to index 4. Once "Random" is found, each earlier entry down
		    // to index 4 moves up one place, and Random then takes index 4. For example,
		    // [A,B,C,D,E,F,Random,X] becomes [A,B,C,D,Random,E,F,X]. A Random entry below index 4
		    // stays where it is.
		    for (var i = lastIndex; i >= maxMapCount - 1; i--)
		    {
		        if (randomMap == null && _worldMaps.Maps[i].Title == "Random")
                    randomMap = _worldMaps.Maps[i];
		        else if(randomMap != null)
                    _worldMaps.Maps[i + 1] = _worldMaps.Maps[i];
		    }

		    if (randomMap != null)
		        _worldMaps.Maps[maxMapCount - 1] = randomMap;

            _font = Game.Content.Load<SpriteFont>("Fonts/PointsFont");
            // Index of the last nine-map page: 10 maps give ceil(10/9) - 1 = 1, so pages 0 and 1.
            _lastPageIndex = (int)Math.Ceiling((double)_worldMaps.Maps.Length / 9) - 1;

            _previews = new Texture2D[_worldMaps.Maps.Length];
            for (int i = 0; i < _previews.Length; i++)
            {
                // Any failure to load a map's own preview falls back to the generic preview
                // texture.
                try
                {
                    _previews[i] = Game.Content.Load<Texture2D>(_worldMaps.Maps[i].Preview);
                }
                catch
                {
                    _previews[i] = Game.Content.Load<Texture2D>("Textures/Menu/WorldMapPreview");
                }
            }

			_root = Game.XmlContent.Load<GameVisual>("Storyboards/WorldSelection", "Root");
			// The grid tiles are root children 3 through 11, taken row by row.
			var index = 3;
			for (int y = 0; y < 3; y++)
			{
				for (int x = 0; x < 3; x++)
				{
					_gameVisualMatrix[y, x] = (GameVisual) _root.Children[index];
					index++;
				}
			}

			_arrowStoryboard = Game.XmlContent.Load<Storyboard>("Storyboards/WorldSelection", "Arrows");
			// All three storyboards animate the same root; the arrow storyboard starts at once and
			// is updated every frame.
			_arrowStoryboard.Visuals = new List<IGameVisual> { _root };
			_arrowStoryboard.Initialize();
			_arrowStoryboard.Play();

			_nextStoryboard = Game.XmlContent.Load<Storyboard>("Storyboards/WorldSelection", "Next");
			_nextStoryboard.Visuals = new List<IGameVisual> { _root };
			_nextStoryboard.Initialize();

			_prevStoryboard = Game.XmlContent.Load<Storyboard>("Storyboards/WorldSelection", "Prev");
			_prevStoryboard.Visuals = new List<IGameVisual> { _root };
			_prevStoryboard.Initialize();

			// Gives Update a storyboard to poll before any page has been turned.
			_currentStoryboard = _nextStoryboard;

			SetPreviews();

			// Tiles are filled directly here because UpdateItems only swaps textures on tiles that
			// are past x -60.
			for (int y = 0; y < 3; y++)
			{
				for (int x = 0; x < 3; x++)
				{
					_gameVisualMatrix[y, x].Texture = _previewMatrix[y, x];
					_titleMatrix[y, x] = _mapInfoMatrix[y, x] != null ? _mapInfoMatrix[y, x].Title.ToUpper() : null;
				}	
			}

			UpdateItems();
		}

		public override void Initialize()
		{

		}

		private void SetPreviews()
		{
			// Page p covers maps 9p to 9p+8. On page 1 with 12 maps, slots 0 to 2 get maps 9 to 11
			// and the remaining slots are cleared to null.
			int counter = _pageIndex * 9;

			for (int y = 0; y < 3; y++)
			{
				for (int x = 0; x < 3; x++)
				{
					if (counter < _worldMaps.Maps.Length)
					{
						_previewMatrix[y, x] = _previews[counter];
						_mapInfoMatrix[y, x] = _worldMaps.Maps[counter];
					}		
					else
					{
						_previewMatrix[y, x] = null;
						_mapInfoMatrix[y, x] = null;
					}
						
					counter++;
				}
			}
		}

		private void TurnPageLeft()
		{
			_pageIndex--;
			// Paging wraps around in both directions between page 0 and _lastPageIndex.
			if (_pageIndex < 0) _pageIndex = _lastPageIndex;

			SetPreviews();

			_currentStoryboard = _prevStoryboard;
			_currentStoryboard.Reset();
			_currentStoryboard.Play();
		}

		private void TurnPageRight()
		{
			_pageIndex++;
			if (_pageIndex > _lastPageIndex) _pageIndex = 0;

			// The matrices change now, but the visuals keep their old textures until UpdateItems
			// sees each tile off to the left.
			SetPreviews();

			_currentStoryboard = _nextStoryboard;
			_currentStoryboard.Reset();
			_currentStoryboard.Play();
		}

		private void FindValidIndex()
		{
			// Steps back in row-major order until it reaches a filled slot. With 2 maps on the
			// page and the cursor at (row 2, column 0), it passes (1,2) through (0,2) and stops at
			// (0,1). Slot (0,0) is filled on every non-empty page, so the walk stops there at the
			// latest.
			while (_mapInfoMatrix[_y, _x] == null)
			{
				_x--;
				if (_x < 0)
				{
					_x = 2;
					_y--;
				}
			}
		}

		public void UpdateItems()
		{
			for (int y = 0; y < 3; y++)
			{
				for (int x = 0; x < 3; x++)
				{
					// A tile left of x -60 is taken as slid out of view, so it is safe to give it
					// the new page's texture and title.
					if (_gameVisualMatrix[y, x].Position.X < -60)
					{
						_gameVisualMatrix[y, x].Texture = _previewMatrix[y, x];
						_titleMatrix[y, x] = _mapInfoMatrix[y, x] != null ? _mapInfoMatrix[y, x].Title.ToUpper() : null;
					}
							
					// Only the selected tile is shown at full brightness, and only while no page
					// transition is running.
					if (_x == x && _y == y && !_inTransit)
						_gameVisualMatrix[y, x].Color = Color.White;
					else
						_gameVisualMatrix[y, x].Color = new Color(80, 80, 80);

					_gameVisualMatrix[y, x].IsVisible = _gameVisualMatrix[y, x].Texture != null;
				}
			}
		}
		
		public override void Update(GameTime gameTime)
		{
			_arrowStoryboard.Update(gameTime);

			// A finished page storyboard is reset, so the Ready check below accepts input again.
			if (_currentStoryboard.State == AnimationState.Finished)
				_currentStoryboard.Reset();

			_inTransit = _currentStoryboard.State == AnimationState.Started;

			UpdateItems();
			
			if (_currentStoryboard.State == AnimationState.Ready)
			{
				if (Input.Right.IsPressedOnce)
				{
					_x++;
					// Stepping past column 2 or onto an empty slot turns to the next page at
					// column 0. FindValidIndex then pulls the cursor back if the row is empty
					// there.
					if(_x > 2 || _mapInfoMatrix[_y, _x] == null)
					{
						_x = 0;
						TurnPageRight();
						FindValidIndex();
					}

					Game.SoundManager.GetCue("Menu_Move").Play();
				}

				if (Input.Left.IsPressedOnce)
				{
					_x--;
					// Slots fill in order, so moving left within a row never lands on an empty
					// slot; only leaving column 0 turns the page.
					if (_x < 0)
					{
						_x = 2;
						TurnPageLeft();
						FindValidIndex();
					}
						

					Game.SoundManager.GetCue("Menu_Move").Play();
				}

				if (Input.Down.IsPressedOnce)
				{
					_y++;
					// Moving down wraps to row 0 past the last row or at an empty slot.
					if (_y > 2 || _mapInfoMatrix[_y, _x] == null) _y = 0;

					Game.SoundManager.GetCue("Menu_Move").Play();
				}

				if (Input.Up.IsPressedOnce)
				{
					_y--;
					// Moving up wraps to row 2, then climbs until it reaches a filled slot; row 0
					// in the current column is filled whenever the cursor could be there.
					if (_y < 0) _y = 2;
					while (_mapInfoMatrix[_y, _x] == null) _y--;


					Game.SoundManager.GetCue("Menu_Move").Play();
				}

				if (Input.Back.IsPressedOnce)
				{
					Game.SoundManager.GetCue("Menu_Back").Play();
					SceneManager.ChangeScene("GameModeSelectionScene", new FadeSceneTransition(Game));
				}
					
				if (Input.Enter.IsPressedOnce)
				{
                    Game.SoundManager.GetCue("Menu_Select").Play();
					Music_Theme.FadeOut(1500);
					var mapInfo = _mapInfoMatrix[_y, _x];
					// Draws again until the pick is not "Random". GetInt's exclusive upper bound
					// covers every index, and the list needs at least one other map for the loop
					// to end.
					while (mapInfo.Title == "Random")
						mapInfo = _worldMaps.Maps[Randomizer.GetInt(0, _worldMaps.Maps.Length)];

					Game.LoadWorldMap(mapInfo);
				    SceneManager.ChangeScene("BattleScene", new FadeSceneTransition(Game));
				}
			}

			_currentStoryboard.Update(gameTime);
		}

		public override void Draw(GameTime gameTime)
		{
			Game.GraphicsDevice.Clear(Color.Black);
			// Drawing goes through the resolution transform, so layout coordinates are in the
			// scene's own space, which the title centring treats as 640 wide.
			Game.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Game.Resolution.TransformMatrix);
			Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;

            Game.SpriteBatch.Draw(Background, Vector2.Zero, Color.White);

			var title = _mapInfoMatrix[_y, _x].Title.ToUpper();
			var size = Game.StoneFont.MeasureString(title);
			// The heading is centred on the 640-wide space: a title 200 wide starts at x 220.
			var position = new Vector2((640 - size.X) * 0.5f, 20);

			var color = Color.Black;
			color.A = 128;

			// Four offset copies in half-transparent black form an outline and drop shadow behind
			// the white title.
			Game.SpriteBatch.DrawString(Game.StoneFont, title, position + new Vector2(-1), color);
			Game.SpriteBatch.DrawString(Game.StoneFont, title, position + new Vector2(1, -1), color);
			Game.SpriteBatch.DrawString(Game.StoneFont, title, position + new Vector2(-1, 1), color);
			Game.SpriteBatch.DrawString(Game.StoneFont, title, position + new Vector2(5), color);

			Game.SpriteBatch.DrawString(Game.StoneFont, title, position, Color.White);

			_root.Draw(Game.SpriteBatch);

			for (int y = 0; y < 3; y++)
			{
				for (int x = 0; x < 3; x++)
				{
					if (_titleMatrix[y, x] != null)
					{
						var fontColor = Color.YellowGreen;
						if (y == _y && x == _x && !_inTransit)
							fontColor = Color.White;

						var str = _titleMatrix[y, x];
						var measure = _font.MeasureString(str);
						// Negating half the width centres each name on its tile's x, and the fixed
						// 20 places it below the tile's position.
						measure.X *= -0.5f;
						measure.Y = 20;
						Game.SpriteBatch.DrawString(_font, str, _gameVisualMatrix[y, x].Position + measure, fontColor);
					}
				}
			}

            Game.SpriteBatch.Draw(_backTexture, new Vector2(20, 364), Color.White);
            Game.SpriteBatch.DrawString(_font, "BACK", new Vector2(84,370), Color.White);

			Game.SpriteBatch.End();
		}

		private void DrawShadow(GameVisual visual)
		{
			var worldPosition = visual.Parent != null ? Vector2.Transform(visual.Position, visual.Parent.WorldTransform) : visual.Position;

			var pos = new Vector2((int)worldPosition.X, (int)worldPosition.Y);

			Game.SpriteBatch.Draw(visual.Texture, pos + new Vector2(5), null, Color.Black * 0.5f, 0f, visual.Origin, 1f, SpriteEffects.None, 0);
		}
	}
}
