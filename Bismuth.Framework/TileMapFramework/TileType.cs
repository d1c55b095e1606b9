namespace Bismuth.Framework.TileMapFramework
{
    /// <summary>
    /// What a tile is. Only Solid, Block and Platform tiles collide; the others are open space
    /// (Empty: nothing, Air: drawn scenery, Passable and Transparant: open tiles the game tells
    /// apart).
    /// </summary>
    public enum TileType
    {
        Empty,
        Air,
        Passable,
        Transparant,
        Solid,
        Block,
        Platform
    }
}
