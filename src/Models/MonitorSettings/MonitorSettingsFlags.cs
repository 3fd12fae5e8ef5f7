/*
 * Bit-flag enums for report kinds and weekdays, so several can be combined in one value, with All
 * as the seven weekday bits. Also a plain choice between monitoring all sites or a list.
 */
using System;

namespace GoldLimiterShared.Models.MonitorSettings
{
    [Flags()]
    public enum ReportingType
    {
        None = 0,
        DailyReport = 1,
        WeeklyReport = 2,
        MonthlyReport = 4,
    }

    [Flags()]
    public enum DayOfWeekFlag
    {
        None = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 4,
        Thursday = 8,
        Friday = 16,
        Saturday = 32,
        Sunday = 64,
        All = Monday | Tuesday | Wednesday | Thursday | Friday | Saturday | Sunday
    }

    public enum MonitorSitesType
    {
        MonitorAllSites = 0,
        MonitorSpecificSites = 1,
    }
}
