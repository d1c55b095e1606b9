namespace Mutanimalz.Recording
{
    /// <summary>
    /// One recorded frame: its elapsed ticks, the packed buttons of all four players and how many
    /// identical frames follow it. Stored as the replay line "Ticks,Inputs,RepeatCount".
    /// </summary>
    public class GameState
    {
        public long Ticks { get; set; }
        public int Inputs { get; set; }
        public int RepeatCount { get; set; }
    }
}
