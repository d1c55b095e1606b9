/*
 * The way an Animation steps through its frames when playing or reset.
 */
namespace Bismuth.Framework.Graphics
{
    public enum AnimationDirection
    {
        Forward,
        Backwards
    }
}
