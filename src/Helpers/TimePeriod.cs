/*
 * Holds a start and end DateTime. The parameterless constructor leaves both at DateTime.MinValue,
 * and nothing here checks that End follows Start.
 */
using System;

namespace GoldLimiterShared.Helpers
{
    public class TimePeriod
    {
        public DateTime Start
        {
            get;
            set;
        }
        public DateTime End
        {
            get;
            set;
        }

        public TimePeriod(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public TimePeriod()
        {
        }
    }
}
