using System;
using System.Linq;

namespace Mutanimalz
{
    public static class Program
    {
        /// <summary>
        /// Starts the game; "-debug" turns on its debug drawing.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            using (var game = new MutanimalzGame(args.Contains("-debug")))
            {
                game.Run();
            }
        }
    }
}
