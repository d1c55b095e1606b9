/*
 * A linear axis that turns a fraction of its range into a value, rounded and printed as a whole
 * number; with Min 0 and Max 200, 0.25 gives "50".
 */
using System;

namespace Mutanimalz.Statistics
{
    public class Axis : IAxis
    {

        public double Min
        {
            get;
            set;
        }

        public double Max
        {
            get;
            set;
        }

        public string ValueToString(double value)
        {
            double range = Max - Min;
            double rounded = Math.Round(this.Min + range * value);
            return ((int)rounded).ToString();
        }

    }
}
