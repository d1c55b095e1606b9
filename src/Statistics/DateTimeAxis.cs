/*
 * Maps a span of date-times onto a chart axis and turns axis fractions into minute:second labels.
 */
using System;

namespace Mutanimalz.Statistics
{
    public class DateTimeAxis : IAxis
    {
        public DateTime Min { get; set; }
        public DateTime Max { get; set; }

        /// <summary>
        /// Axis bounds are expressed as ticks measured from midnight today.
        /// </summary>
        double IAxis.Min
        {
            get { return Min.Ticks - DateTime.Today.Ticks; }
        }

        double IAxis.Max
        {
            get { return Max.Ticks - DateTime.Today.Ticks; }
        }

        /// <summary>
        /// Treats value as a fraction of the Max−Min span. For example, with a 5-minute span and
        /// 0.5, the tick count is 2.5 minutes, which formats as "02:30". Spans of an hour or more
        /// show only the minutes within the hour.
        /// </summary>
        public string ValueToString(double value)
        {
            long range = Max.Ticks - Min.Ticks;
            long ticks = (long)(range * value);

            return new DateTime(ticks).ToString("mm:ss");
        }
    }
}
