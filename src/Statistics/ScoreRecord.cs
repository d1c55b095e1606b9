/*
 * One player's score at a moment in time, which Point turns into a 2D point.
 */
using System;
using Microsoft.Xna.Framework;

namespace Mutanimalz.Statistics
{
    public class ScoreRecord
    {
        public Player Player { get; set; }
        public int Score { get; set; }
        public DateTime Timestamp { get; set; }

        public Vector2 Point
        {
            get
            {
                // X is the number of ticks since midnight of the day Point is read, and Y is the
                // score; a record stamped at 00:00:01 today gives x = 10000000.
                return new Vector2((float)(Timestamp.Ticks - DateTime.Today.Ticks), Score);
            }
        }

        public ScoreRecord(Player player, int score, DateTime timestamp)
        {
            Player = player;
            Score = score;
            Timestamp = timestamp;
        }
    }
}
