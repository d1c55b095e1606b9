/*
 * Base statistics view: a bar chart with four fixed bars at half opacity, drawn over a dark
 * backdrop. Subclasses may override Draw, as the classic statistics do to show their graph
 * instead.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Mutanimalz.Statistics
{
    /// <summary>
    /// Statistics of a Game (Barchart)
    /// </summary>
    public class GameStatistics
    {
        public BarChart BarChart { get; set; }
        public Graph Graph { get; set; }

        public MutanimalzGame Game { get; private set; }

        public GameStatistics(MutanimalzGame game)
        {
            Game = game;
            BarChart = new BarChart();
            BarChart.Font = game.Font;
            BarChart.DestinationRectangle = new Rectangle(50, 100, 200, 100);
            // These axes set the data range in which the bars' start points are given.
            BarChart.XAxis = new Axis() { Min = 0, Max = 400 };
            BarChart.YAxis = new Axis() { Min = 0, Max = 100 };
            BarChart.Bars.Add(new Bar() { Color = ColorHelper.HawkColor * 0.5f, StartPoint = new Vector2(0, 40) });
            BarChart.Bars.Add(new Bar() { Color = ColorHelper.SpikeyColor * 0.5f, StartPoint = new Vector2(70, 0) });
            BarChart.Bars.Add(new Bar() { Color = ColorHelper.SpikeyColor * 0.5f, StartPoint = new Vector2(105, 50) });
            BarChart.Bars.Add(new Bar() { Color = ColorHelper.BeastColor * 0.5f, StartPoint = new Vector2(150, 10) });
            
        }        

        /// <summary>
        /// Draws all the elements to the screen.
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch used for drawing</param>
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            // A 300 by 300 black square at 90% opacity, placed at the top-left corner, goes under
            // the chart.
            spriteBatch.Draw(TextureHelper.WhitePixel, new Rectangle(0, 0, 300, 300), Color.Black * 0.9f);
            BarChart.Draw(spriteBatch);
        }
    }
}
