/*
 * Two rounding directions, Floor and Ceiling, for code that chooses how to round.
 */
namespace Bismuth.Framework.Mathematics
{
    public enum RoundMode
    {
        Floor,
        Ceiling
    }
}
