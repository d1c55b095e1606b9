using System.Collections.Generic;
using System.Linq;
using Bismuth.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Bismuth.Framework.Storyboarding
{
    /// <summary>
    /// Property animations over a tree of visuals, on a clock of frames (60 a second). Ready until
    /// Play; Started while playing; Pause on reaching PauseTime (if above 0) until Play again;
    /// Finished at the end of the last animation unless it loops. Reset goes back to frame 0,
    /// Ready, without changing the visuals.
    /// </summary>
    public class Storyboard
    {
        public const float FramesPerSecond = 60;

        private float _duration;

        public List<IGameVisual> Visuals { get; set; }
        public List<IPropertyAnimation> Animations { get; private set; }
        public bool Loop { get; set; }
        public float PauseTime { get; set; }
        public float FrameTime { get; private set; }
        public AnimationState State { get; private set; }

        public Storyboard(List<IGameVisual> visuals, List<IPropertyAnimation> animations)
        {
            Visuals = visuals;
            Animations = animations;
        }

        /// <summary>
        /// Binds every animation to the visual named by its TargetName.
        /// </summary>
        public void Initialize()
        {
            foreach (IPropertyAnimation animation in Animations)
            {
                animation.Target = Visuals.Select(v => v.Find(animation.TargetName)).FirstOrDefault(v => v != null);

                if (animation.Target == null)
                {
                    throw new ContentLoadException(string.Format("No visual named '{0}' in the storyboard.", animation.TargetName));
                }
            }

            _duration = Animations.Count == 0 ? 0 : Animations.Max(a => a.EndTime);
        }

        public void Reset()
        {
            FrameTime = 0;
            State = AnimationState.Ready;
        }

        public void Play()
        {
            State = AnimationState.Started;
        }

        public void Update(GameTime gameTime)
        {
            if (State != AnimationState.Started)
            {
                return;
            }

            float frameTime = FrameTime + (float)gameTime.ElapsedGameTime.TotalSeconds * FramesPerSecond;

            if (PauseTime > 0 && FrameTime < PauseTime && frameTime >= PauseTime)
            {
                frameTime = PauseTime;
                State = AnimationState.Pause;
            }
            else if (frameTime >= _duration)
            {
                if (Loop && _duration > 0)
                {
                    frameTime %= _duration;
                }
                else
                {
                    frameTime = _duration;
                    State = AnimationState.Finished;
                }
            }

            UpdateFrame(frameTime);
        }

        /// <summary>
        /// Sets every animated property to its value at frameTime; later animations in the list
        /// win over earlier ones on the same property.
        /// </summary>
        public void UpdateFrame(float frameTime)
        {
            FrameTime = frameTime;

            foreach (IPropertyAnimation animation in Animations)
            {
                animation.Update(frameTime);
            }
        }
    }
}
