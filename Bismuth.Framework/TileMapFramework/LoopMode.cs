namespace Bismuth.Framework.TileMapFramework
{
    /// <summary>
    /// The axes along which a tile map repeats when drawn.
    /// </summary>
    public enum LoopMode
    {
        None,
        X,
        Y,
        XY
    }
}
