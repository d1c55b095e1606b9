/*
 * Lists the ways an object can be handled at a border: none, block, block box, wrap or destroy.
 */
#region Using Statements
#endregion

namespace Mutanimalz.Collision
{
    public enum BorderMode
    {
        None,
        Block,
        BlockBox,
        Wrap,
        Destroy
    }
}
