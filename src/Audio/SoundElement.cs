/*
 * Plays an ordered list of cue names in turn by alternating two cue slots, so the following track
 * is fetched while the present one plays. After AddTrack and Play, Update must run every frame: it
 * pushes Volume and Pitch into both cues' CustomVolume and CustomPitch variables, starts the
 * waiting cue when the sounding one ends, and runs any fade set by FadeOut. Stop halts both cues
 * and clears them, leaving Update idle until Play runs again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;


namespace Mutanimalz.Audio
{
    public class SoundElement
    {
        public SoundManager sm          { get; private set; }
        public string Name              { get; set; }
        public float Volume             { get; set; }
        public int Pitch                { get; set; }
        public bool IsRunning           { get; set; }
        public bool IsCurrent           { get; set; }
        public bool IsRepeatable        { get; set; }
        public bool getNextTrack        { get; set; }

        public bool fading              { get; private set; }
        /// <summary>
        /// Fade values are in milliseconds of total game time; fading_start of 0 marks a fade that
        /// Update has not yet timed.
        /// </summary>
        public double fading_timer      { get; private set; }
        public double fading_update     { get; private set; }
        public double fading_start      { get; private set; }
        public double fading_end        { get; private set; }
      
        public List<string> Tracks      { get; private set; }
        public int CurrentTrack         { get; private set; }
        public Cue CurrentCue           { get; private set; }
        public Cue NextCue              { get; private set; }

        /// <summary>
        /// The Volume and Pitch parameters shadow the properties, hence the this. prefix; with
        /// addToPool the element registers itself with sm.
        /// </summary>
        public SoundElement(string name, SoundManager sm, bool addToPool, bool isRepeatable, int Volume, int Pitch)
        {
          this.Name = name;
          this.CurrentTrack = 0;
          this.sm = sm;
          Tracks = new List<string>();
          IsRepeatable = isRepeatable;

          // Sound
          this.Volume = Volume;
          this.Pitch = Pitch;   

          if (addToPool)
            sm.AddElement(this);
        }

        public void AddTrack(string newCue)
        {
            Tracks.Add(newCue);
            CurrentCue = sm.GetCue(newCue);
        }

        public void SetCurrentTrack(int CurrentTrack)
        {
            // Out-of-range indices fall back to 0, so -1 or Tracks.Count both give 0.
            if (CurrentTrack < 0 | CurrentTrack >= Tracks.Count) CurrentTrack = 0;

            this.CurrentTrack = CurrentTrack;
        }

        int GetNextTrack()
        {
            int nextTrack = CurrentTrack + 1;

            // Wraps past the last index: with three tracks, 2 gives 0; with no tracks it returns
            // 0.
            if (nextTrack > Tracks.Count - 1) nextTrack = 0;

            return nextTrack;
        }

        /// <summary>
        /// Throws if no track was added, since Tracks[CurrentTrack] is read directly. A running
        /// element is stopped first, so its cues do not play on unreferenced.
        /// </summary>
        public void Play()
        {
            if (IsRunning) Stop();
            IsRunning = true;
            IsCurrent = true;
            CurrentCue = sm.GetCue(Tracks[CurrentTrack]);
            NextCue = sm.GetCue(Tracks[GetNextTrack()]);
        }

        public void Stop()
        {
            if (CurrentCue != null)
                if(CurrentCue.IsPlaying == true) CurrentCue.Stop(AudioStopOptions.Immediate);

            if (NextCue != null)
                if (NextCue.IsPlaying == true) NextCue.Stop(AudioStopOptions.Immediate);

            // Settings return to 100 and IsCurrent to true, so the next Play starts in the branch
            // that plays CurrentCue.
            Volume = 100;
            Pitch = 100;
            IsRunning = false;
            IsCurrent = true;
            fading = false;
            CurrentCue = null;
            NextCue = null;
        }

        /// <summary>
        /// The duration is in milliseconds; timing begins on the next Update that runs, not here.
        /// </summary>
        public void FadeOut(int fading_timer)
        {
          this.fading_timer = fading_timer;
          fading_update = 0;
          fading_start = 0;
          fading = true;
        }

        public void Update(GameTime gameTime)
        {
            if (Tracks.Count > 0 && IsRunning == true && CurrentCue != null && NextCue != null)
            {
              if (fading == true)
              {
                if (fading_start == 0)
                {
                  fading_start = gameTime.TotalGameTime.TotalMilliseconds;
                  fading_end = fading_start + fading_timer;
                }
                else
                {
                  fading_update = gameTime.TotalGameTime.TotalMilliseconds - fading_start;

                  // Linear drop from 100: with fading_timer 2000 and 500 ms elapsed, Volume is 100
                  // - 25 = 75.
                  Volume = (float)(100 - (fading_update / fading_timer * 100));
           
                  // Stop resets Volume to 100 and nulls both cues, so the return skips the
                  // variable updates below.
                  if (gameTime.TotalGameTime.TotalMilliseconds > fading_start + fading_timer)
                  {
                    Stop();
                    return;
                  }
                }
              }

              // Change variables
              CurrentCue.SetVariable("CustomVolume", Volume);
              CurrentCue.SetVariable("CustomPitch", (float)Pitch);

              NextCue.SetVariable("CustomVolume", Volume);
              NextCue.SetVariable("CustomPitch", (float)Pitch);

              // Play
              if (IsCurrent == true)
              {
                  if (NextCue.IsPlaying == false)
                  {
                      CurrentCue.Play();
                      getNextTrack = true;
                  }
              }
              else
              {
                  if (CurrentCue.IsPlaying == false)
                  {
                      NextCue.Play();
                      getNextTrack = true;
                  }
              }

              if(getNextTrack == true)
              {
                  CurrentTrack++;

                  // With three tracks from Play, starting tracks 0, 1 and 2 moves CurrentTrack to
                  // 1, 2, then 3, which wraps to 0; a non-repeatable element then stops running,
                  // so later Updates skip and the last track plays out alone.
                  if (CurrentTrack > Tracks.Count - 1)
                  {
                      CurrentTrack = 0;
                      if (IsRepeatable == false) IsRunning = false;
                  }

                  getNextTrack = false;
              }

              // Change cue
              if (CurrentCue.IsPlaying == true && IsCurrent == true)
              {
                  NextCue = sm.GetCue(Tracks[CurrentTrack]);
                  IsCurrent = false;
              }

              if (NextCue.IsPlaying == true && IsCurrent == false)
              {
                  CurrentCue = sm.GetCue(Tracks[CurrentTrack]);
                  IsCurrent = true;
              }
            }
        }
    }
}
