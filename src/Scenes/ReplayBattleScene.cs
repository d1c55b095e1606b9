/*
 * Plays back a recorded battle by feeding stored inputs into a normal BattleScene, with variable
 * playback speed. The constructor loads the replay file and takes the map, rules, individuals and
 * levels from the replay info, with recording turned off. CreatePlayerInputs hands each of the
 * four player inputs to the replayer. On each game tick, the replayer first updates those inputs
 * and supplies the GameTime used for that tick.
 */
using Mutanimalz.GameObjects;
using Bismuth.Framework.SceneFramework;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Bismuth.Framework.Input;
using Mutanimalz.Inventories;
using Mutanimalz.GameRules;
using Bismuth.Framework;
using Mutanimalz.Recording;
using Mutanimalz.SceneTransitions;

namespace Mutanimalz.Scenes
{
    public class ReplayBattleScene
        : BattleScene
    {
        private GameReplayer _replayer = new GameReplayer();
        private IGameRules _gameRules;
        /// <summary>
        /// Playback speed: positive values run that many ticks per frame, 0 pauses, and negative
        /// values run one tick every few frames.
        /// </summary>
        private int _speed = 1;
        /// <summary>
        /// Frames counted since the last slowed tick.
        /// </summary>
        private int _tickSkip = 0;
        public MenuInput Input { get; private set; }

        public ReplayBattleScene(MutanimalzGame game, GameReplayInfo replayInfo, string replayFile)
            : base(game, replayInfo.MapInfo)
        {
            EnableRecording = false;
            _replayer.Load(replayFile);
            _gameRules = replayInfo.Rules;
            Individuals = replayInfo.Individuals;
            Levels = replayInfo.Levels;
        }

        protected override PlayerInput[] CreatePlayerInputs()
        {
            PlayerInput[] inputs = new PlayerInput[4];

            for (int i = 0; i < 4; i++)
            {
                inputs[i] = new PlayerInput()
                {
                    Up = new ActionInput(true),
                    Down = new ActionInput(true),
                    Left = new ActionInput(true),
                    Right = new ActionInput(true),
                    ActionA = new ActionInput(true),
                    ActionB = new ActionInput(true),
                };

                // The replayer writes recorded button states into these same objects.
                _replayer.PlayerInputs[i] = inputs[i];
            }

            return inputs;
        }

        /// <summary>
        /// Left empty, so levels come only from the replay info set in the constructor.
        /// </summary>
        protected override void LoadLevels()
        {
        }

        public override void LoadContent()
        {
            Input = Game.XmlContent.Load<MenuInput>("Input/Input", "Menu");

            // Rules
            GameRules = _gameRules;
            // The recorded rules are attached to this scene and loaded before base.LoadContent
            // runs.
            GameRules.Scene = this;
            GameRules.LoadContent();

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            if (Input.Right.IsPressedOnce)
            {
                // From a pause, Right gives 1, then doubles to 2, 4, 8 and 16; from a negative
                // speed it halves by integer division, so -1 becomes 0, a pause.
                if (_speed == 0)
                    _speed = 1;
                else if (_speed > 0)
                    _speed *= 2;
                else if (_speed < 0)
                    _speed /= 2;

                if (_speed > 16)
                    _speed = 16;
            }

            if (Input.Left.IsPressedOnce)
            {
                // Left mirrors Right: from 1 it gives 0 by integer division, then -1, -2 and so on
                // down to -16.
                if (_speed == 0)
                    _speed = -1;
                else if (_speed > 0)
                    _speed /= 2;
                else if (_speed < 0)
                    _speed *= 2;

                if (_speed < -16)
                    _speed = -16;
            }

            if (_speed > 0)
            {
                for (int times = 0; times < _speed; times++)
                {
                    // Each tick uses the GameTime returned by the replayer instead of the frame's
                    // own.
                    gameTime = _replayer.Update(gameTime);
                    GameUpdate(gameTime);
                }
            }
            else if (_speed < 0)
            {
                // The counter must pass the magnitude of the speed, so -2 runs one tick every
                // third frame and -1 every second frame.
                if (_tickSkip > -_speed)
                {
                    gameTime = _replayer.Update(gameTime);
                    GameUpdate(gameTime);
                    _tickSkip = 0;
                }

                _tickSkip++;
            }

            // Once a winner is set, playback returns to normal speed.
            if (WinnerPlayerIndex != 0)
            {
                _speed = 1;
            }

            if (Input.Back.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Back").Play();
                Music_Battle.Stop();
                Music_Theme.Play();
                SceneManager.ChangeScene("SelectReplayScene", new FadeSceneTransition(Game));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            Game.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Game.Resolution.TransformMatrix);
            Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;
            // Shows the current speed, for example REPLAY <-4>.
            Game.SpriteBatch.DrawString(Game.PointFont, "REPLAY <" + _speed + ">", Vector2.Zero, Color.YellowGreen);
            Game.SpriteBatch.End();
        }
    }
}
