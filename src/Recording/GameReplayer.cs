/*
 * Replays a recorded game. Load reads a seed and a tick total from fixed lines of a text file,
 * then one comma-separated state per line: ticks, packed inputs and a repeat count. Seeding both
 * randomizers makes level generation match the recording. Each Update unpacks the current state's
 * 24 input bits onto four players' six buttons and returns a GameTime whose elapsed time is the
 * recorded ticks. A state is used for RepeatCount plus one updates before the replay moves to the
 * next. Load must run before Update.
 */
using Bismuth.Framework;
using Bismuth.Framework.Helpers;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.IO;

namespace Mutanimalz.Recording
{
	public class GameReplayer
	{
		private List<GameState> _states = new List<GameState>();
		public PlayerInput[] PlayerInputs = new PlayerInput[4];
		private GameState _currentState;
		private int _stateIndex;
		private bool[] _inputBuffer = new bool[24];
		private long _totalTicks;

		public void Load(string replayFile)
		{
			string[] lines = File.ReadAllLines(replayFile);
			int seed = int.Parse(lines[11]);
			_totalTicks = long.Parse(lines[12]);

			for (int i = 13; i < lines.Length; i++)
			{
				string[] items = lines[i].Split(',');
				_states.Add(new GameState()
				{
					Ticks = long.Parse(items[0]),
					Inputs = int.Parse(items[1]),
					RepeatCount = int.Parse(items[2])
				});
			}

			// The file needs at least one state line.
			_currentState = _states[0];

			// Set randomizer seeds so level generation matches the recording
			Randomizer.SetSeed(seed);
			RandomHelper.SetSeed(seed);
		}

		public GameTime Update(GameTime gameTime)
		{
			// Apply inputs
			for (int i = 0; i < 4; i++)
			{
				Decode(_currentState.Inputs, _inputBuffer);
				if (PlayerInputs[i] != null)
				{
					// Player i uses bits 6i to 6i+5, in the order Up, Down, Left, Right, A, B; for
					// example, bit 7 is player 1's Down.
					PlayerInputs[i].Up.UpdateNetworkState(_inputBuffer[i * 6 + 0]);
					PlayerInputs[i].Down.UpdateNetworkState(_inputBuffer[i * 6 + 1]);
					PlayerInputs[i].Left.UpdateNetworkState(_inputBuffer[i * 6 + 2]);
					PlayerInputs[i].Right.UpdateNetworkState(_inputBuffer[i * 6 + 3]);
					PlayerInputs[i].ActionA.UpdateNetworkState(_inputBuffer[i * 6 + 4]);
					PlayerInputs[i].ActionB.UpdateNetworkState(_inputBuffer[i * 6 + 5]);
				}
			}

			// Update game time
			var result = new GameTime(gameTime.TotalGameTime, new TimeSpan(_currentState.Ticks));

			// Update count
			_currentState.RepeatCount--;

			// Move to next state?
			if (_currentState.RepeatCount < 0)
			{
				_stateIndex++;

				// Past the last state, the index keeps growing while the last state stays current,
				// so its inputs and timing repeat.
				if (_stateIndex < _states.Count)
				{
					_currentState = _states[_stateIndex];
				}
			}

			return result;
		}

		private void Decode(int value, bool[] bits)
		{
			for (int i = 0; i < bits.Length; i++)
			{
				bits[i] = ((value >> i) & 1) == 1;
			}
		}
	}
}
