/*
 * Records a game for replay. Initialize seeds both random generators from the tick count and notes
 * the time. Update runs once a frame and stores the frame's elapsed ticks with the pressed buttons
 * of up to four players packed into one integer; equal consecutive frames merge into one state
 * with a repeat count. DumpStates turns the states into text lines, hands them with the map,
 * rules, levels, individuals and seed to a GameReplayInfo, and saves them in a Replays folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Bismuth.Framework.Helpers;
using Microsoft.Xna.Framework;
using Mutanimalz.GameRules;

namespace Mutanimalz.Recording
{
    public class GameRecorder
    {
        #region Fields

        private List<GameState> _states = new List<GameState>();
        private GameState _currentState;

        /// <summary>
        /// Six buttons for each of four players; button b of player p sits at p * 6 + b, in the
        /// order Up, Down, Left, Right, ActionA, ActionB.
        /// </summary>
        private bool[] _inputBuffer = new bool[6 * 4];

        /// <summary>
        /// Filled by the caller through Players; a null slot records all six buttons as released.
        /// </summary>
        private Player[] _players = new Player[4];
        
        private int _seed;
        private DateTime _timestamp;

        private WorldMapInfo _mapInfo;
        private IGameRules _rules;

        #endregion

        #region Properties

        public GameState CurrentState
        {
            get { return _currentState; }
        }

        public Player[] Players
        {
            get { return _players; }
        }

        #endregion

        #region Methods

        public void Initialize(WorldMapInfo mapInfo, IGameRules rules)
        {
            _mapInfo = mapInfo;
            // The same seed goes to both generators and is saved with the replay by DumpStates.
            _seed = Environment.TickCount;

            Randomizer.SetSeed(_seed);
            RandomHelper.SetSeed(_seed);

            _timestamp = DateTime.Now;

            _rules = rules;
        }

        public void Update(GameTime gameTime)
        {
            long ticks = gameTime.ElapsedGameTime.Ticks;

            int bits = 0;

            for (int playerIndex = 0; playerIndex < 4; playerIndex++)
            {
                if (_players[playerIndex] != null)
                {
                    PlayerInput input = _players[playerIndex].Input;

                    _inputBuffer[playerIndex * 6 + 0] = input.Up.IsPressed;
                    _inputBuffer[playerIndex * 6 + 1] = input.Down.IsPressed;
                    _inputBuffer[playerIndex * 6 + 2] = input.Left.IsPressed;
                    _inputBuffer[playerIndex * 6 + 3] = input.Right.IsPressed;
                    _inputBuffer[playerIndex * 6 + 4] = input.ActionA.IsPressed;
                    _inputBuffer[playerIndex * 6 + 5] = input.ActionB.IsPressed;
                }
                else
                {
                    for (int i = 0; i < 6; i++)
                    {
                        _inputBuffer[playerIndex * 6 + i] = false;
                    }
                }
                
                // Encodes the whole buffer on each pass, so the value left after the last player
                // is the one stored; e.g. only player 1 holding Left sets bit 8, giving 256.
                bits = Encode(_inputBuffer);
            }

            // Run-length step: a frame with the same ticks and inputs as the last state only bumps
            // its count, so 60 identical frames make one state with RepeatCount 59.
            if (_currentState != null && _currentState.Ticks == ticks && _currentState.Inputs == bits)
            {
                _currentState.RepeatCount++;
            }
            else
            {
                _currentState = new GameState 
                { 
                    Ticks = ticks,
                    Inputs = bits,
                    RepeatCount = 0
                };
                
                _states.Add(_currentState);
            }
        }

        private int Encode(bool[] bits)
        {
            int result = 0;

            for (int i = 0; i < bits.Length; i++)
            {
                if (bits[i])
                {
                    result = result | (1 << i);
                }
            }

            return result;
        }

        public void DumpStates(WorldMapInfo mapInfo, IGameRules rules, MutanimalLevels[] levels)
        {
            GameReplayInfo replayInfo = new GameReplayInfo();
            replayInfo.Levels = levels;
            replayInfo.MapInfo = mapInfo;
            replayInfo.Rules = rules;
            replayInfo.Individuals = _players.Where(p => p != null).Select(p => p.Individual).ToArray();
            replayInfo.Seed = _seed;

            // Lines before index 13 are left empty here; each state goes from index 13 on, and the
            // whole array is given to replayInfo.Write before saving.
            int start = 13;

            string[] lines = new string[start + _states.Count];

            long time = 0;
            int index = start;
            foreach (GameState state in _states)
            {
                // A state stands for RepeatCount + 1 frames, e.g. 3 repeats of 166667 ticks add
                // 666668; the total is kept in ticks.
                time += state.Ticks * (state.RepeatCount + 1);

                // Stored as ticks, inputs and repeat count separated by commas.
                lines[index] = state.Ticks + "," + state.Inputs + "," + state.RepeatCount;
                index++;
            }

            replayInfo.TotalTime = time.ToString();
            
            replayInfo.Write(lines);
            
            SaveFile(lines);
        }

        private void SaveFile(string[] lines)
        {
            // Replays are kept in a folder beside the running assembly.
            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string replayDir = Path.Combine(directory, "Replays");

            try
            {
                if (!Directory.Exists(replayDir))
                {
                    Directory.CreateDirectory(replayDir);
                }
                
                try
                {
                    // Limit the amount of replays to 11.
                    var files = new DirectoryInfo(replayDir)
                        .GetFiles("*.mutreplay")
                        .OrderByDescending(f => f.LastWriteTime)
                        .ToArray();
                    
                    // Files are newest first, so the 11 newest are kept and the new replay,
                    // written after this, makes 12.
                    if (files.Length > 11)
                    {
                        for (int i = 11; i < files.Length; i++)
                        {
                            files[i].Delete();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Could not delete old replays! {0}", ex.Message);
                }   

                // Named after the timestamp taken in Initialize, not the save time.
                string fileName = Path.Combine(replayDir, _timestamp.ToString("yyyyMMddHHmmss") + ".mutreplay");

                File.WriteAllLines(fileName, lines);
            }
            catch (Exception ex)
            {
                // Failures inside the try are only written to the console.
                Console.WriteLine(ex.Message);
            }
        }

        #endregion
    }
}
