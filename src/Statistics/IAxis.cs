/*
 * Describes an axis by its Min and Max range and formats values on it as text.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Mutanimalz.Statistics
{
    public interface IAxis
    {
        Double Min { get; }
        Double Max { get; }
        String ValueToString(Double value);
    }
}
