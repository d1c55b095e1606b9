/*
 * Builds a line graph of score over time from the match's score records and draws it in place of
 * the base bar chart. LoadContent must run before Compute, because Compute reads the color scheme
 * to pick each player's line color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Mutanimalz.Statistics
{
    public class ClassicGameStatistics : GameStatistics
    {
        ColorScheme _colorScheme;
        

        public List<ScoreRecord> ScoreRecords { get { return _scoreRecords; } }
        public Graph ScoreGraph { get; set; }
        

        List<ScoreRecord> _scoreRecords = new List<ScoreRecord>();

        public ClassicGameStatistics(MutanimalzGame game) : base(game)
        {
            ScoreGraph = new Graph();
            ScoreGraph.Font = game.PointFont;
            ScoreGraph.DestinationRectangle = new Rectangle(110, 74, 440, 260);
        }

        public void LoadContent()
        {
            _colorScheme = new ColorScheme(Game.Content.Load<Texture2D>("Textures/Mutanimalz/ColorScheme"));
        }

        public void Compute()
        {
            DateTimeAxis timeAxis = new DateTimeAxis();

            // The time axis spans the earliest to the latest record of any player; the score axis
            // runs from zero to the winning score.
            timeAxis.Min = _scoreRecords.Min(r => r.Timestamp);
            timeAxis.Max = _scoreRecords.Max(r => r.Timestamp);
            
            ScoreGraph.XAxis = timeAxis;
            ScoreGraph.YAxis = new Axis() { Min = 0, Max = Game.BattleScene.GameRules.Info.WinningScore };

            // Player indices 1 to 4 are checked, and a player with no records gets no series. The
            // last record in list order supplies the individual and the color. When that record is
            // older than the axis end, a point with the same score is added at the end, so every
            // line reaches the right edge.
            for (int i = 1; i <= 4; ++i)
            {
                IEnumerable<ScoreRecord> playerRecords = _scoreRecords.Where(r => r.Player.PlayerIndex == i);
                if (playerRecords.Count() > 0)
                {
                    ScoreRecord last = playerRecords.Last();
                    PointSerie serie = new PointSerie();
                    serie.Individual = last.Player.Individual;
                    serie.Color = _colorScheme.GetColor(serie.Individual.ColorIndex, 5);

                    serie.Points.AddRange(playerRecords.Select(r => r.Point));
                    if (last.Timestamp != timeAxis.Max)
                        serie.Points.Add(new ScoreRecord(last.Player, last.Score, timeAxis.Max).Point);
                    ScoreGraph.Series.Add(serie);
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            ScoreGraph.Draw(spriteBatch);
        }
    }
}
