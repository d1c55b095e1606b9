/*
 * Runs the game and owns the shared services every scene reaches through it: graphics, resolution
 * scaling, sprite and primitive batches, a particle pool, fonts, an XML content loader, input,
 * scenes and sound. Initialize loads the configuration and applies the resolution. LoadContent
 * then builds the services, registers and preloads the menu scenes and starts the intro. A battle
 * scene is created on demand by LoadWorldMap or LoadReplayWorldMap, replacing any earlier one.
 * Each frame, Update feeds input, scenes and sound in that order.
 */
using Bismuth.Framework;
using Bismuth.Framework.Input;
using Bismuth.Framework.Helpers;
using Bismuth.Framework.Particles;
using Bismuth.Framework.SceneFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Scenes;
using Bismuth.Framework.Assets;
using Microsoft.Xna.Framework.Input;
using Mutanimalz.Audio;
using Mutanimalz.Assets;
using Mutanimalz.Statistics;

namespace Mutanimalz
{
	public class MutanimalzGame : Microsoft.Xna.Framework.Game
	{
		private GraphicsDeviceManager _graphics;
		private ResolutionManager _resolution;
		 private SpriteBatch _spriteBatch;
        private PrimitiveBatch _primitiveBatch;
        
        private Pool<Particle> _particlePool;
        
        public bool IsDebug { get; private set; }

        public GraphicsDeviceManager Graphics
        {
            get { return _graphics; }
        }

        public ResolutionManager Resolution
        {
            get { return _resolution; }
        }

        public SpriteBatch SpriteBatch
        {
            get { return _spriteBatch; }
        }
        
        public PrimitiveBatch PrimitiveBatch
        {
            get { return _primitiveBatch; }
        }

        public Pool<Particle> ParticlePool
        {
            get { return _particlePool; }
        }
        
        public XmlContentManager XmlContent { get; private set; }
        public InputManager InputManager { get; private set; }
        public SceneManager SceneManager { get; private set; }
        public SoundManager SoundManager { get; private set; }

        public IntroScene IntroScene { get; private set; }
        public TitleScene TitleScene { get; private set; }
        public CreditsScene CreditsScene { get; private set; }
        public GameModeSelectionScene GameModeSelectionScene { get; private set; }
        public WorldSelectionScene WorldSelectionScene { get; private set; }
        public BattleScene BattleScene { get; private set; }
        public StatisticsScene StatisticsScene { get; private set; }
        public InstructionsScene InstructionsScene { get; private set; }
        public SelectReplayScene SelectReplayScene { get; private set; }

        public SpriteFont Font { get; private set; }
        public SpriteFont StoneFont { get; private set; }
        public SpriteFont StoneFontWhite { get; private set; }
        public SpriteFont PointFont { get; private set; }
        
        public SamplerState SamplerState { get; set; }
        
        /// <summary>
        /// Static, filled by Individual.Create in Initialize.
        /// </summary>
        public static Individual[] Individuals { get; set; }
        
        public Configuration Configuration { get; private set; }
        
        #region Constructor
        
        public MutanimalzGame(bool isDebug)
		{
			_graphics = new GraphicsDeviceManager(this);

            IsDebug = isDebug;

			// Content.Load paths below are relative to this folder.
			Content.RootDirectory = "Content";
		}
		
		#endregion

		#region Game Methods

		protected override void Initialize()
		{
		    XmlSerializer<Configuration> serializer = new XmlSerializer<Configuration>();
		    // Loaded first because ApplyResolution reads its video settings and LoadContent its
		    // audio settings.
		    Configuration = serializer.Load("Content//Configuration.xml");
		    
		    ApplyResolution();
		    
		    Individuals = Individual.Create();
		    
			// In XNA the base call goes on to LoadContent, so configuration and resolution are
			// ready before any content or scene is built.
			base.Initialize();
		}
		
		private void ApplyResolution()
		{
		    VideoSettings videoSettings = Configuration.Video;
		    
		    // Auto-detect replaces the width and height in videoSettings with the current display
		    // size before they are passed on below.
		    if (videoSettings.AutoDetectResolution)
		    {
		        DisplayMode currentMode = GraphicsDevice.Adapter.CurrentDisplayMode;
		        
		        videoSettings.Width = currentMode.Width;
		        videoSettings.Height = currentMode.Height;
		    }
		    
			// A new manager is created on every call, including each Alt+Enter toggle, and the
			// Resolution property hands out the latest one.
			_resolution = new ResolutionManager(_graphics);
			
			_resolution.SetDisplayResolution(videoSettings.Width, videoSettings.Height, videoSettings.IsFullScreen);
			// Scenes are laid out in a 640 by 400 virtual space; IntroScene draws through
			// Resolution.TransformMatrix.
			_resolution.SetVirtualResolution(640, 400);
			_resolution.ApplyChanges();
			
			// Use the OS cursor when not fullscreen.
			IsMouseVisible = !videoSettings.IsFullScreen;
		}

		protected override void LoadContent()
		{
		    TextureHelper.Initialize(GraphicsDevice);

			_spriteBatch = new SpriteBatch(GraphicsDevice);
		    _primitiveBatch = new PrimitiveBatch(GraphicsDevice, 10000);
		    
		    // Created once with 10000 and shared through ParticlePool.
		    _particlePool = new Pool<Particle>(10000);
		    
		    Font = Content.Load<SpriteFont>("Font");
		    StoneFont = Content.Load<SpriteFont>("Fonts/StoneFont");
		    StoneFontWhite = Content.Load<SpriteFont>("Fonts/StoneFontWhite");
		    PointFont = Content.Load<SpriteFont>("Fonts/PointsFont");
			
			// Xml
			XmlContent = new XmlContentManager(Content, 
			    typeof (AnimationAsset), 
			    typeof (StoryboardAsset), 
			    typeof (GameVisualAsset), 
			    typeof(TileMapAsset),
                typeof (MenuInput),
                typeof (SceneInput),
                typeof (PlayerInput),
                typeof (WorldMaps),
                typeof (WorldAsset),
                typeof(ParticleEffectAsset),
                typeof(DamageParticleEffectAsset),
                typeof(MorphParticleEffectAsset),
                typeof(GameRulesInfo),  
                typeof(MutanimalLevels),
                typeof(InstructionsInfo)
			);
			
			XmlContent.LoadParameters.Add("Game", this);
			
            // Point filtering keeps scaled pixel art sharp; IntroScene sets it on sampler slot 0
            // when drawing.
            SamplerState = new SamplerState()
            {
                Filter = TextureFilter.Point
            };
			
			InputManager = new InputManager();
			
			SceneManager = new SceneManager(this);
			SoundManager = new SoundManager(@"Content/Audio/Mutanimalz.xgs", @"Content/Audio/MutanimalzWaveBank.xwb", @"Content/Audio/MutanimalzSoundBank.xsb");
			// Music starts muted when the configuration disables it.
			SoundManager.MuteMusic(!Configuration.Audio.IsMusicEnabled);
			
			#region Global Scene Setup
			
			// Each scene is kept in its property and registered under its name, which ChangeScene
			// later uses.
			SceneManager.AddScene("IntroScene", IntroScene = new IntroScene(this));
            SceneManager.AddScene("TitleScene", TitleScene = new TitleScene(this));
		    SceneManager.AddScene("GameModeSelectionScene", GameModeSelectionScene = new GameModeSelectionScene(this));
            SceneManager.AddScene("WorldSelectionScene", WorldSelectionScene = new WorldSelectionScene(this));
            SceneManager.AddScene("StatisticsScene", StatisticsScene = new StatisticsScene(this));
		    SceneManager.AddScene("InstructionsScene", InstructionsScene = new InstructionsScene(this));
		    SceneManager.AddScene("SelectReplayScene", SelectReplayScene = new SelectReplayScene(this));
		    SceneManager.AddScene("CreditsScene", CreditsScene = new CreditsScene(this));

            // Only these scenes load content here. StatisticsScene is registered but not loaded,
            // and only GameModeSelectionScene and IntroScene are initialized.
            // IntroScene.Initialize comes after its LoadContent because it plays a sound element
            // and resets a storyboard created there.
            IntroScene.LoadContent();
            TitleScene.LoadContent();
            CreditsScene.LoadContent();
            InstructionsScene.LoadContent();
            WorldSelectionScene.LoadContent();
            GameModeSelectionScene.LoadContent();
            GameModeSelectionScene.Initialize();
            SelectReplayScene.LoadContent();
            IntroScene.Initialize();
            
            // The intro shows first and hands over to TitleScene itself.
            SceneManager.ChangeScene("IntroScene");
		    #endregion
		}

		protected override void UnloadContent()
		{
		}
		
		public void LoadWorldMap(WorldMapInfo mapInfo)
		{
		    // The old battle scene is removed first so the new one can take the same name.
		    if (BattleScene != null)
		    {
		        SceneManager.RemoveScene("BattleScene");
		    }
		    
		    SceneManager.AddScene("BattleScene", BattleScene = new BattleScene(this, mapInfo));
            BattleScene.LoadContent();
            BattleScene.Initialize();
		}
		
		public void LoadReplayWorldMap(Recording.GameReplayInfo replayInfo, string replayFile)
		{
		    if (BattleScene != null)
		    {
		        SceneManager.RemoveScene("BattleScene");
		    }
		    
		    // A replay runs in a ReplayBattleScene, stored under the same property and scene name
		    // as a live battle.
		    SceneManager.AddScene("BattleScene", BattleScene = new ReplayBattleScene(this, replayInfo, replayFile));
            BattleScene.LoadContent();
            BattleScene.Initialize();
		}

		protected override void Update(GameTime gameTime)
		{
		    KeyboardState keys = Keyboard.GetState();
		    
		    // Alt+Enter toggles fullscreen and skips the frame's scene and sound updates; the input
		    // is still taken in, so the scenes see that Enter as held, not as a new press.
		    if (keys.IsKeyDown(Keys.LeftAlt) && keys.IsKeyPressedOnce(Keys.Enter))
		    {
		        VideoSettings videoSettings = Configuration.Video;
		        // Flips the stored fullscreen flag and rebuilds the resolution, which also shows
		        // or hides the OS cursor.
		        videoSettings.IsFullScreen = !videoSettings.IsFullScreen;
		        
		        ApplyResolution();
		        
		        InputManager.Update(gameTime);
		        
		        base.Update(gameTime);
		        
		        return;
		    }

		    // Input is read before scenes update, so they act on this frame's state.
		    InputManager.Update(gameTime);
		    
			SceneManager.Update(gameTime);
		    SoundManager.Update(gameTime);

			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime)
		{
			// Reset each frame before the scenes draw.
			Resolution.ResetViewport();
			SceneManager.Draw(gameTime);
			 
			base.Draw(gameTime);
		}
		
		#endregion
	}
}
