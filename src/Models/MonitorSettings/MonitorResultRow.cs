/*
 * Builds a tree of per-domain usage totals, where each row may have a Parent and child rows in
 * SubDomains. Adding seconds to a row also adds them to every ancestor. Each row holds its raw
 * access records and derives the average, a formatted time and a cost from its totals and the
 * hourly rate fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GoldLimiterShared.Models.AccessData;

namespace GoldLimiterShared.Models.MonitorSettings
{
    public class MonitorResultRow
    {
        private Dictionary<String, MonitorResultRow> m_subDomains = new Dictionary<string, MonitorResultRow>();
        private List<MonitorResultRow> m_sortedSubdomainsByUsage = new List<MonitorResultRow>();
        private int m_totalSecondsSpent = 0;
        private int m_totalDaysCounted = 0;
        private float m_hourlyBillingRate = 0f;

        public String Domain
        {
            get;
            set;
        }

        public int TotalSecondsSpent
        {
            get
            {
                return m_totalSecondsSpent;
            }
        }

        public List<MonitorAccessRow> AccessData
        {
            get;
            set;
        }

        /// <summary>
        /// Walks up through Parent, so adding 120 to a leaf adds 120 to each of its ancestors as
        /// well.
        /// </summary>
        public void AddTotalSecondsSpent(int value)
        {
            m_totalSecondsSpent += value;
            if (Parent != null)
            {
                Parent.AddTotalSecondsSpent(value);
            }
        }

        public MonitorResultRow Parent
        {
            get;
            set;
        }

        public Dictionary<String, MonitorResultRow> SubDomains
        {
            get
            {
                return m_subDomains;
            }
            set
            {
                m_subDomains = value;
            }
        }

        public List<MonitorResultRow> SortedSubdomainsByUsage
        {
            get
            {
                return m_sortedSubdomainsByUsage;
            }
            set
            {
                m_sortedSubdomainsByUsage = value;
            }
        }

        /// <summary>
        /// Integer division drops the remainder, so 7000 seconds over 3 days gives 2333.
        /// TotalDaysCounted must be above 0, or this throws DivideByZeroException.
        /// </summary>
        public int AverageSeconds
        {
            get
            {
                return TotalSecondsSpent / TotalDaysCounted;
            }
        }


        /// <summary>
        /// Splits seconds into days, hours and minutes and drops any leftover seconds. For example,
        /// 90061 gives 1 day, 1 hour and 1 minute, so "1 day 1 hr 1 min". Days appear only when
        /// above 0, while hours always appear, as in "0 hrs 5 min" for 300.
        /// </summary>
        public static String GetSpentString(int totalSeconds)
        {
            int days = totalSeconds / (24 * MonitorSettings.SecondsInHour);
            int hours = (totalSeconds - days * MonitorSettings.SecondsInHour * 24) / MonitorSettings.SecondsInHour;
            int minutes = (totalSeconds - days * MonitorSettings.SecondsInHour * 24 - hours * MonitorSettings.SecondsInHour) / 60;

            String value = String.Empty;
            if (days > 0)
            {
                if (days == 1)
                {
                    value = String.Format("{0} day ", days);
                }
                else
                {
                    value = String.Format("{0} days ", days);
                }
            }
            if (hours == 1)
            {
                value += String.Format("{0} hr {1} min", hours, minutes);
            }
            else
            {
                value += String.Format("{0} hrs {1} min", hours, minutes);
            }

            return value;
        }

        public String TotalSpentString
        {
            get
            {
                return GetSpentString(TotalSecondsSpent);
            }
        }

        public float TotalCost
        {
            get
            {
                // Multiplies the rate by the hours as a float; a rate of 30 with 5400 seconds
                // gives 30 × 1.5 = 45.
                return m_hourlyBillingRate * ((float)TotalSecondsSpent / MonitorSettings.SecondsInHour);
            }
        }

        public int TotalDaysCounted
        {
            get
            {
                return m_totalDaysCounted;
            }
            // Unlike seconds, the day count is assigned up the chain rather than added, so every
            // ancestor ends with the value of the last child set.
            set
            {
                m_totalDaysCounted = value;
                if (Parent != null)
                {
                    Parent.TotalDaysCounted = value;
                }
            }
        }

        public float HourlyBillingRate
        {
            get
            {
                return m_hourlyBillingRate;
            }
        }

        public MonitorResultRow(float hourlyBillingRate)
        {
            m_hourlyBillingRate = hourlyBillingRate;

            AccessData = new List<MonitorAccessRow>();
        }
    }
}
