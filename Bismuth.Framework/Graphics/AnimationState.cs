namespace Bismuth.Framework.Graphics
{
    /// <summary>
    /// Playback state of an Animation (Idle, Started, Finished) or a Storyboard (Ready, Started,
    /// Pause, Finished). Completed is another name for Finished.
    /// </summary>
    public enum AnimationState
    {
        Ready,
        Idle,
        Started,
        Pause,
        Finished,
        Completed = Finished
    }
}
