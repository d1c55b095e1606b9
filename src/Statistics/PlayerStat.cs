/*
 * Declares an empty public class with no members and no behaviour.
 */
namespace Mutanimalz.Statistics
{
    public class PlayerStat
    {
    }
}
