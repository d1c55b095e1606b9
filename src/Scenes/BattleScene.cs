/*
 * Runs one battle. LoadContent builds the world from the map info, plus four players with HUDs,
 * the music and the inputs; Initialize then starts the selected game rules. Each Update either
 * runs the pause menu or GameUpdate. During play, GameUpdate lets unclaimed inputs join and steps
 * the players, HUDs, world, earthquake, rules and recorder. Once a winner is set, it slows the
 * world to a stop, shows the winner overlay and, on a menu key, moves to the statistics scene.
 * Draw renders everything in one sprite batch under the shaking resolution matrix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bismuth.Framework.SceneFramework;
using Bismuth.Framework.Physics;
using Bismuth.Framework.Input;
using Microsoft.Xna.Framework;
using Bismuth.Framework;
using Bismuth.Framework.Particles;
using Microsoft.Xna.Framework.Graphics;
using Mutanimalz.GameObjects;
using Mutanimalz.Assets;
using Mutanimalz.GameRules;
using Mutanimalz.Recording;
using Mutanimalz.ParticleEffects;
using Mutanimalz.Audio;
using Mutanimalz.Statistics;

namespace Mutanimalz.Scenes
{
    public class BattleScene : GameScene
    {
        public MutanimalzGame Game
        {
            get;
            private set;
        }

        public SoundElement Music_Battle;
        public SoundElement Music_Theme;

        WorldMapInfo _mapInfo;
        /// <summary>
        /// Inputs not yet claimed by a player. SetupPlayer sets a slot to null when it is claimed,
        /// and an input's index also selects its Individual and the player's SortOrder.
        /// </summary>
        PlayerInput[] _inactivePlayerInputs;
        /// <summary>
        /// How many Players slots are taken; the next joining input gets Players[_playerCount], so
        /// slots fill in join order.
        /// </summary>
        int _playerCount;
        BattleSceneMenu _menu;
        WinnerOverlay _winnerOverlay;

        public SceneInput Input
        {
            get;
            private set;
        }

        public IGameRules GameRules
        {
            get;
            set;
        }

        public ClassicGameStatistics Statistics
        {
            get
            {
                return Game.StatisticsScene.Statistics;
            }
        }

        public World World
        {
            get;
            private set;
        }

        public EarthquakeManager Earthquake
        {
            get;
            private set;
        }

        public Player[] Players
        {
            get;
            private set;
        }

        public HUD[] HUDS
        {
            get;
            private set;
        }

        public Texture2D HUDPanel
        {
            get;
            set;
        }

        public ParticleEffectDictionary ParticleEffects
        {
            get;
            private set;
        }

        /// <summary>
        /// Zero means no winner yet. Any positive value switches GameUpdate to the end-of-match
        /// path and makes Draw show the overlay.
        /// </summary>
        public int WinnerPlayerIndex
        {
            get;
            private set;
        }

        public TeamScorePanel TeamAPanel
        {
            get;
            private set;
        }

        public TeamScorePanel TeamBPanel
        {
            get;
            private set;
        }

        float _slowMotionScale = 0.3f;
        Vector2 _cameraPositionA = Vector2.Zero;
        Vector2 _cameraPositionB = Vector2.Zero;

               private static readonly HUDComparer _hudComparer = new HUDComparer();
        /// <summary>
        /// Orders HUDs by their player's SortOrder, ascending; equal orders compare as equal.
        /// </summary>
        class HUDComparer : IComparer<HUD>
        {
            public int Compare(HUD x, HUD y)
            {
                if (x.Player.SortOrder < y.Player.SortOrder)
                {
                    return -1;
                }
                else if (x.Player.SortOrder > y.Player.SortOrder)
                {
                    return 1;
                }
                return 0;
            }
        }

        GameRecorder _recorder = new GameRecorder();
        bool _enableRecording = true;
        public bool EnableRecording
        {
            get
            {
                return _enableRecording;
            }
            set
            {
                _enableRecording = value;
            }
        }

        public Individual[] Individuals
        {
            get;
            protected set;
        }

        public MutanimalLevels[] Levels
        {
            get;
            protected set;
        }

        /// <summary>
        /// Rules come from the selection scene and get this scene as their Scene before anything
        /// else uses them. The panels and menu load here; everything else loads in LoadContent.
        /// </summary>
        public BattleScene(MutanimalzGame game, WorldMapInfo mapInfo) : base(game.SceneManager)
        {
            Game = game;
            _mapInfo = mapInfo;
            Individuals = MutanimalzGame.Individuals;
            Earthquake = new EarthquakeManager();

            GameRules = Game.GameModeSelectionScene.SelectedGameRules;
            GameRules.Scene = this;

            ParticleEffects = new ParticleEffectDictionary();

            TeamAPanel = new TeamScorePanel(Game, this, Team.A);
            TeamAPanel.Position = new Vector2(34f, 378f);

            TeamBPanel = new TeamScorePanel(Game, this, Team.B);
            TeamBPanel.Position = new Vector2(606f, 378f);
            TeamAPanel.LoadContent();
            TeamBPanel.LoadContent();
            _menu = new BattleSceneMenu(game);
            _menu.LoadContent();
            _winnerOverlay = new WinnerOverlay(this);
        }

        protected virtual PlayerInput[] CreatePlayerInputs()
        {
            PlayerInput[] playerInputs = Game.XmlContent.LoadAll<PlayerInput>("Input/PlayerInput");
            return playerInputs;
        }

        protected virtual void LoadLevels()
        {
            Levels = Game.XmlContent.LoadAll<MutanimalLevels>("MutanimalLevels");
        }

        public override void LoadContent()
        {
            Console.WriteLine("BattleScene Loading Content......................");

            LoadLevels();

            // The recorder is set up only if recording is enabled at this point; GameUpdate checks
            // the same flag before recording or dumping.
            if (_enableRecording)
            {
                _recorder.Initialize(_mapInfo, GameRules);
            }

            Game.StatisticsScene.LoadContent();
            ParticleEffects.Load(Game);
            _winnerOverlay.LoadContent();

            Music_Battle = new SoundElement("Music_" + _mapInfo.Song, Game.SoundManager, true, true, 100, 100);
            Music_Battle.AddTrack("Music_" + _mapInfo.Song);
            Music_Theme = Game.SoundManager.GetElement("Music_Theme");

            _inactivePlayerInputs = CreatePlayerInputs();

            Input = Game.XmlContent.Load<SceneInput>("Input/Input", "Scene");

            // The scene's shared particle effects are added to the loaded world, and its particles
            // are then cleared.
            World = Game.XmlContent.Load<World>(_mapInfo.File, "World", true);
            World.ParticleEffects.AddRange(ParticleEffects.All);
            World.PrevParticleEffects.AddRange(ParticleEffects.AllPrev);
            World.ClearParticles();

            foreach (PlayerStart playerStart in World.PlayerStarts)
            {
                playerStart.LoadContent();
            }

            // Keyed by each entry's Name; ToDictionary throws if two entries share a name.
            Dictionary<string, MutanimalInfo[]> levels = Levels.ToDictionary(l => l.Name, l => l.Levels);
            HUDPanel = Game.Content.Load<Texture2D>("Textures/HUD/HUDPanel");

            // All four players and HUDs are created up front, before anyone joins. Player indices
            // run 1 to 4, and HUDs sit 128 pixels apart at x 70, 198, 326 and 454.
            Players = new Player[4];
            HUDS = new HUD[4];
            for (int i = 0; i < Players.Length; i++)
            {
                Players[i] = new Player(Game, i + 1);
                Players[i].LoadContent();
                Players[i].LoadMutanimals(levels);
                HUDS[i] = new HUD(Game, this, Players[i]);
                HUDS[i].Position = new Vector2(70 + 128 * i, 352);
                HUDS[i].LoadContent();
            }
        }

        /// <summary>
        /// Reorders the HUD array by SortOrder and reassigns the four slot positions, so HUD
        /// placement follows input order rather than join order.
        /// </summary>
        void SortHUDS()
        {
            Array.Sort(HUDS, _hudComparer);
            for (int i = 0; i < 4; i++)
            {
                HUDS[i].Position = new Vector2(70 + 128 * i, 352);
            }
        }

        /// <summary>
        /// One shared PointsEmitter serves every call: each call swaps in the given effect, places
        /// the emitter 16 pixels above the mutanimal and emits.
        /// </summary>
        public void SpawnPoints(PointsParticleEffect particleEffect, Mutanimal mutanimal, int points)
        {
            particleEffect.Points = points;
            ParticleEffects.PointsEmitter.ParticleEffect = particleEffect;
            ParticleEffects.PointsEmitter.Position = mutanimal.Position - new Vector2(0, 16);
            ParticleEffects.PointsEmitter.Emit();
        }

        public override void Initialize()
        {
            Console.WriteLine("BattleScene Initializing.........................");
            GameRules.Initialize();
        }

        void UpdatePlayerSpawn()
        {
            // With all four slots taken, joining stops.
            if (_playerCount >= 4)
            {
                return;
            }

            for (int i = 0; i < _inactivePlayerInputs.Length; i++)
            {
                PlayerInput playerInput = _inactivePlayerInputs[i];
                if (playerInput != null)
                {
                    // Pressing ActionA, ActionB or Up on an unclaimed input claims the next player
                    // slot.
                    if (playerInput.ActionA.IsPressedOnce ||
                        playerInput.ActionB.IsPressedOnce ||
                        playerInput.Up.IsPressedOnce)
                    {
                        Player player = Players[_playerCount];

                        if (GameRules.IsTeamPlay)
                        {
                            // In team play the input is claimed at once and the player starts
                            // choosing a team.
                            SetupPlayer(player, i);
                            player.IsSelectingTeam = true;
                        }
                        else
                        {
                            // Otherwise Spawn runs first, and the input is claimed only if the
                            // player is then playing. If not, the input stays free and can try
                            // again.
                            player.Spawn();
                            if (player.IsPlaying)
                            {
                                SetupPlayer(player, i);
                                player.ChangeColor();
                            }
                        }

                    }
                }


            }
        }

        /// <summary>
        /// The recorder slot is written before _playerCount grows, so both use the same index. The
        /// input slot is cleared before EnterGame, and HUDs are re-sorted after the new SortOrder
        /// is set.
        /// </summary>
        void SetupPlayer(Player player, int inputIndex)
        {
            _recorder.Players[_playerCount] = player;

            player.Input = _inactivePlayerInputs[inputIndex];
            player.Individual = Individuals[inputIndex];
            player.SortOrder = inputIndex;
            _inactivePlayerInputs[inputIndex] = null;
            _playerCount++;
            GameRules.EnterGame(player);
            SortHUDS();
        }

        public void SetWinningPlayer(Player player)
        {
            // Only the first winner counts; later calls are ignored.
            if (WinnerPlayerIndex > 0)
            {
                return;
            }

            WinnerPlayerIndex = player.PlayerIndex;
            _winnerOverlay.SetWinningPlayer(player);

        }

        public void SetWinningTeam(Team team)
        {
            if (WinnerPlayerIndex > 0)
            {
                return;
            }

            // A team win has no single player, so 1 is stored just to mark that a winner exists.
            WinnerPlayerIndex = 1;
            _winnerOverlay.SetWinningTeam(team);
        }

        /// <summary>
        /// True if any player with an input pressed ActionA or ActionB this frame.
        /// </summary>
        bool AnyPlayerInput()
        {
            for (int i = 0; i < Players.Length; i++)
            {
                PlayerInput playerInput = Players[i].Input;
                if (playerInput != null)
                {
                    if (playerInput.ActionA.IsPressedOnce ||
                        playerInput.ActionB.IsPressedOnce)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void GameUpdate(GameTime gameTime)
        {
            float t = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (GameRules.IsTeamPlay)
            {
                TeamAPanel.Update(gameTime);
                TeamBPanel.Update(gameTime);
            }

            // Battle music starts once neither track is playing, for example after the theme ends.
            if (!Music_Theme.IsRunning && !Music_Battle.IsRunning)
            {
                Music_Battle.Play();
            }

            if (WinnerPlayerIndex > 0)
            {
                // Each step scales the world's elapsed time by _slowMotionScale, which drops by
                // 0.00008 per millisecond: from 0.3 it reaches 0.01 after about 3.6 s, and the world
                // then freezes.
                if (_slowMotionScale > 0.01f)
                {
                    _slowMotionScale -= 0.00008f * t;
                    // Scaled elapsed time: a 16.67 ms frame, which is 166,667 ticks, becomes about
                    // 50,000 ticks (5 ms) at 0.3. The scale is lowered before use, so the first
                    // slowed frame already runs slightly below 0.3.
                    long tick = (long)(gameTime.ElapsedGameTime.Ticks * _slowMotionScale);
                    TimeSpan timespan = new TimeSpan(tick);
                    GameTime slowedTime = new GameTime(gameTime.TotalGameTime, timespan);
                    World.Update(slowedTime);
                }

                // The earthquake keeps running at full speed while the world slows.
                Earthquake.Update(gameTime);

                // The overlay starts updating at once, because _slowMotionScale begins at 0.3,
                // below 0.5.
                if (_slowMotionScale < 0.5f)
                {
                    _winnerOverlay.Update(gameTime);
                }

                // Leaving waits until the storyboard's FrameTime passes 32. Then Enter or Back
                // dumps the recording, swaps the music and fades to the statistics scene.
                if (_winnerOverlay.WinnerStoryboard.FrameTime > 32 && (_menu.Input.Enter.IsPressedOnce || _menu.Input.Back.IsPressedOnce))
                {
                    if (_enableRecording)
                    {
                        _recorder.DumpStates(_mapInfo, GameRules, Levels);
                        
                    }
                    Music_Battle.Stop();
                    Music_Theme.Play();

                    Game.StatisticsScene.Initialize();
                    Game.SceneManager.ChangeScene("StatisticsScene", new SceneTransitions.FadeSceneTransition(Game));
                }
            }
            else
            {
                // During play, joins are handled first so a new player is updated in the same
                // frame. Only the first _playerCount player and HUD slots are stepped.
                UpdatePlayerSpawn();

                for (int i = 0; i < _playerCount; i++)
                {
                    Players[i].Update(gameTime);
                    HUDS[i].Update(gameTime);
                }
                World.Update(gameTime);
                Earthquake.Update(gameTime);
                GameRules.Update(gameTime);

                if (_enableRecording)
                {
                    _recorder.Update(gameTime);
                }

            }

        }

        /// <summary>
        /// While set, GameUpdate is skipped, so the battle stays paused.
        /// </summary>
        bool _showMenu;
        public override void Update(GameTime gameTime)
        {
            if (_showMenu)
            {
                _menu.Update(gameTime);
                // Resuming restores the battle music volume that was halved when the menu opened.
                if (_menu.Resumed)
                {
                    _showMenu = false;
                    Music_Battle.Volume = 100;
                }
                return;
            }

            GameUpdate(gameTime);
            // Quit is read after GameUpdate, so the frame that opens the menu still advances the
            // game.
            if (Input.Quit.IsPressedOnce)
            {
                Game.SoundManager.GetCue("Menu_Back").Play();
                Music_Battle.Volume = 50;
                _showMenu = true;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Game.GraphicsDevice.Clear(Color.Black);

            // The earthquake offset is applied before the resolution transform, and the
            // translation is truncated so sprites land on whole pixels.
            Matrix transform = Earthquake.Matrix * Game.Resolution.TransformMatrix;

            transform.M41 = (int)transform.M41;
            transform.M42 = (int)transform.M42;

            Game.SpriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, transform);
            Game.SpriteBatch.GraphicsDevice.SamplerStates[0] = Game.SamplerState;
            Game.Resolution.SetScissorByMatrix(Earthquake.Matrix);
            Game.PrimitiveBatch.WorldTransform = transform;

            World.Draw(gameTime, Game.SpriteBatch);

            Game.SpriteBatch.Draw(HUDPanel, new Vector2(0, 352), Color.White);

            // All four HUDs are drawn, not only those of joined players.
            for (int i = 0; i < HUDS.Length; i++)
            {
                HUDS[i].Draw(gameTime);
            }

            if (GameRules.IsTeamPlay)
            {
                TeamAPanel.Draw(gameTime);
                TeamBPanel.Draw(gameTime);
            }

            if (WinnerPlayerIndex > 0)
            {
                _winnerOverlay.Draw(gameTime);
            }

       
            Game.SpriteBatch.End();
            // The menu is drawn after the batch ends, so neither the shake nor the world transform
            // applies to it.
            Game.PrimitiveBatch.Apply();

            if (_showMenu)
            {
                _menu.Draw(gameTime);
            }
        }

    }
}
