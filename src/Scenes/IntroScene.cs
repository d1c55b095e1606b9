/*
 * Plays the intro. LoadContent creates the menu input, two sound elements and the intro
 * storyboard, and Initialize restarts the pad sound, the countdown and the storyboard. Update
 * shakes the screen and plays a boom the first time the storyboard pauses. After 8000 ms, or on
 * Enter or Back, it starts the theme music, initializes the title scene and fades to it.
 */
using Bismuth.Framework.Graphics;
using Bismuth.Framework.Input;
using Bismuth.Framework.SceneFramework;
using Bismuth.Framework.Storyboarding;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.Audio;

namespace Mutanimalz.Scenes
{
    #region IntroScene

    public class IntroScene : GameScene
    {
        #region Fields
        
        private EarthquakeManager _earthquake = new EarthquakeManager();
        
        public MutanimalzGame Game { get; private set; }
        public MenuInput Input { get; private set; }
        
        public SoundElement Intro_Pad;
        public SoundElement Music_Theme;

        private Storyboard _introStoryboard;
        
        /// <summary>
        /// Milliseconds left before leaving for the title; counted down in Update and reset to 8000
        /// by Initialize.
        /// </summary>
        private float _duration = 8000;
        /// <summary>
        /// Keeps the shake and boom to one per showing of the intro.
        /// </summary>
        private bool _once = true;
        
        #endregion

        #region Constructor

        public IntroScene(MutanimalzGame game) : base(game.SceneManager)
        {
            Game = game;
        }

        #endregion

        #region Methods

        #region Content Methods

        public override void LoadContent()
        {
            Input = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");
            
            Intro_Pad = new SoundElement("Intro_Pad", Game.SoundManager, true, false, 100, 100);
            Intro_Pad.AddTrack("Intro_Pad");
            
            Music_Theme = new SoundElement("Music_Theme", Game.SoundManager, true, true, 100, 100);
            Music_Theme.AddTrack("Music_Theme");
            
            _introStoryboard = Game.XmlContent.Load<Storyboard>("Storyboards/Intro", "Fall");
            _introStoryboard.Initialize();
        
            // Started here as well; Initialize resets and plays it again.
            _introStoryboard.Play();
        }

        #endregion
        
        #region Scene Methods
        
        public override void Initialize()
        {
            Intro_Pad.Play();
            
            _duration = 8000;
            _once = true;
            
            _introStoryboard.Reset();
            _introStoryboard.Play();
        }
        
        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            float delta = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            
            _introStoryboard.Update(gameTime);
            
            _earthquake.Update(gameTime);
            
            if (_introStoryboard.State == AnimationState.Pause && _once)
            {
                _once = false;
                
                _earthquake.Push(new Earthquakes.EarthquakeY(30f));
                
                Game.SoundManager.GetCue("Intro_Boom").Play();
            }

            // Stops counting once it reaches zero or below.
            if (_duration > 0)
            {
                _duration -= delta;
            }
            
            // Checked every frame, so a keypress skips the rest of the countdown.
            if (_duration <= 0 || Input.Enter.IsPressedOnce || Input.Back.IsPressedOnce)
            {
                Intro_Pad.Stop();
                Music_Theme.Play();
                
                // Initialized before the change so the title starts fresh as the fade begins.
                Game.TitleScene.Initialize();
                
                Game.SceneManager.ChangeScene("TitleScene", new SceneTransitions.FadeSceneTransition(Game, new Color(255, 255, 255), 50f));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.Black);

            // The shake matrix is applied before the resolution transform, so the shake is
            // measured in the 640 by 400 virtual space.
            Game.SpriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, _earthquake.Matrix * Game.Resolution.TransformMatrix);

            // Set after Begin, which in Immediate mode applies its own states at once, so point
            // filtering holds for these draws.
            Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;

            foreach (var visual in _introStoryboard.Visuals)
            {
                visual.Draw(Game.SpriteBatch);
            }
            
            Game.SpriteBatch.End();
        }

        #endregion

        #endregion
    }
    
    #endregion
}
