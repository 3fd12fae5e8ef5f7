/*
 * Converts between DateTime values and counts of seconds or days since the Unix epoch, shifts such
 * counts between local time and UTC, walks back to an earlier weekday or day of month, and maps
 * DayOfWeek values to and from MonitorSettings.DayOfWeekFlag and short labels. Every Unix
 * conversion anchors on the same epoch DateTime, whose Kind is Unspecified, and never reads an
 * incoming value's Kind, so the local and UTC shifts depend on how ToLocalTime and ToUniversalTime
 * treat Unspecified values.
 */
using System;
using GoldLimiterShared.Models;
using MonitorSettings = GoldLimiterShared.Models.MonitorSettings;

namespace GoldLimiterShared.Helpers
{
    /// <summary>
    /// Helper functions for managing time
    /// </summary>
    public static class TimeHelper
    {
        /// <summary>
        /// Get the Unix time from a given DateTime object
        /// </summary>
        public static Int64 GetUnixTime(DateTime time)
        {
            // Subtraction ignores DateTimeKind, so a local time yields local seconds; the cast
            // truncates toward zero, so 1.5 seconds after the epoch gives 1 and half a second
            // before gives 0.
            return (Int64)(time - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// Convert time from unix UTC, to local time
        /// </summary>
        public static Int64 ConvertUnixUTCToLocalTime(Int64 time)
        {
            // ToLocalTime treats the Unspecified value as UTC, so under a UTC+2 offset 0 becomes
            // 7200; the offset used is the one in force at that instant.
            return GetUnixTime(GetDateTimeFromUnixTime(time).ToLocalTime());
        }

        /// <summary>
        /// Convert time from local time to Unix UTC
        /// </summary>
        public static Int64 ConvertLocalTimeToUnixUTC(Int64 time)
        {
            // ToUniversalTime treats the Unspecified value as local, so under a UTC+2 offset 7200
            // becomes 0, undoing ConvertUnixUTCToLocalTime.
            return GetUnixTime(GetDateTimeFromUnixTime(time).ToUniversalTime());
        }

        /// <summary>
        /// Find the previous day of the week, with a given date
        /// Returns the given date itself if it is already on that day of the week
        /// </summary>
        public static DateTime FindPreviousDayOfWeek(DayOfWeek dayOfWeek, DateTime time)
        {
            DateTime searchDate = time;
            // At most six steps back, keeping the time of day: a Thursday asked for Monday returns
            // the Monday three days earlier.
            while (searchDate.DayOfWeek != dayOfWeek)
            {
                searchDate = searchDate.AddDays(-1);
            }
            return searchDate;
        }

        /// <summary>
        /// Find the previous day of the month, with a given date
        /// Returns the given date itself if it is already on that day of the month
        /// A month lacking that day uses its last day
        /// </summary>
        public static DateTime FindPreviousDayOfMonth(int dayOfMonth, DateTime time)
        {
            DateTime searchDate = time;
            while (searchDate.Day != Math.Min(dayOfMonth, DateTime.DaysInMonth(searchDate.Year, searchDate.Month)))
            {
                searchDate = searchDate.AddDays(-1);
            }
            return searchDate;
        }

        /// <summary>
        /// Get the total days since 1/1/1970
        /// </summary>
        public static Int64 GetTotalDaysUnix(DateTime time)
        {
            // The cast drops the fractional day, so any moment within a day gives that day's
            // number.
            return (Int64)(time - new DateTime(1970, 1, 1)).TotalDays;
        }

        /// <summary>
        /// Get a date time from Unix Days
        /// </summary>
        public static DateTime GetDateTimeFromUnixDays(Int64 days)
        {
            return new DateTime(1970, 1, 1).AddDays(days);
        }

        /// <summary>
        /// Create a datetime obj from a unix time
        /// </summary>
        public static DateTime GetDateTimeFromUnixTime(Int64 time)
        {
            return new DateTime(1970, 1, 1).AddSeconds(time);
        }

        /// <summary>
        /// Helper function to quickly get the number of days, from a unix timestamp
        /// </summary>
        public static Int64 GetTotalDaysUnixFromUnixTime(Int64 time)
        {
            // Integer division by 86400 seconds per day, so 90000 gives 1; like GetTotalDaysUnix
            // it truncates toward zero, so -1 gives 0.
            return time / 86400;
        }

        /// <summary>
        /// Convert a day of week, to a day of week flag
        /// </summary>
        public static MonitorSettings.DayOfWeekFlag GetDayOfWeekFlagFromDayOfWeek(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return MonitorSettings.DayOfWeekFlag.Monday;
                case DayOfWeek.Tuesday:
                    return MonitorSettings.DayOfWeekFlag.Tuesday;
                case DayOfWeek.Wednesday:
                    return MonitorSettings.DayOfWeekFlag.Wednesday;
                case DayOfWeek.Thursday:
                    return MonitorSettings.DayOfWeekFlag.Thursday;
                case DayOfWeek.Friday:
                    return MonitorSettings.DayOfWeekFlag.Friday;
                case DayOfWeek.Saturday:
                    return MonitorSettings.DayOfWeekFlag.Saturday;
                case DayOfWeek.Sunday:
                    return MonitorSettings.DayOfWeekFlag.Sunday;
                default:
                    return MonitorSettings.DayOfWeekFlag.None;
            }
        }

        /// <summary>
        /// Convert a day of week flag, to a day of week
        /// </summary>
        public static DayOfWeek GetDayOfWeekFromDayOfWeekFlag(MonitorSettings.DayOfWeekFlag day)
        {
            // Only a single-day flag maps to its day; None, All or any combination falls to the
            // default and yields Monday, indistinguishable from a real Monday.
            switch (day)
            {
                case MonitorSettings.DayOfWeekFlag.Monday:
                    return DayOfWeek.Monday;
                case MonitorSettings.DayOfWeekFlag.Tuesday:
                    return DayOfWeek.Tuesday;
                case MonitorSettings.DayOfWeekFlag.Wednesday:
                    return DayOfWeek.Wednesday;
                case MonitorSettings.DayOfWeekFlag.Thursday:
                    return DayOfWeek.Thursday;
                case MonitorSettings.DayOfWeekFlag.Friday:
                    return DayOfWeek.Friday;
                case MonitorSettings.DayOfWeekFlag.Saturday:
                    return DayOfWeek.Saturday;
                case MonitorSettings.DayOfWeekFlag.Sunday:
                    return DayOfWeek.Sunday;
                default:
                    return DayOfWeek.Monday;
            }
        }

        /// <summary>
        /// Convert a day of week flag, to a friendly string
        /// </summary>
        public static String ToString(MonitorSettings.DayOfWeekFlag day)
        {
            // None and any combination of days other than All both give Non.
            switch (day)
            {
                case MonitorSettings.DayOfWeekFlag.Monday:
                    return "Mon";
                case MonitorSettings.DayOfWeekFlag.Tuesday:
                    return "Tue";
                case MonitorSettings.DayOfWeekFlag.Wednesday:
                    return "Wed";
                case MonitorSettings.DayOfWeekFlag.Thursday:
                    return "Thu";
                case MonitorSettings.DayOfWeekFlag.Friday:
                    return "Fri";
                case MonitorSettings.DayOfWeekFlag.Saturday:
                    return "Sat";
                case MonitorSettings.DayOfWeekFlag.Sunday:
                    return "Sun";
                case MonitorSettings.DayOfWeekFlag.All:
                    return "All";
                default:
                    return "Non";

            }
        }
    }
}
