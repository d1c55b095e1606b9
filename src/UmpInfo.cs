/*
 * Adds no values to MutanimalInfo, so Ump levels use only the shared movement values and the base
 * CopyTo.
 */
using Bismuth.Framework;

namespace Mutanimalz
{
    public class UmpInfo : MutanimalInfo
    {
    }
}
