using System.Collections.Generic;

namespace GoldLimiterShared.Models.AccessData
{
    /// <summary>
    /// One domain's accesses on one day
    /// </summary>
    public class DailyAccessData
    {
        readonly List<MonitorAccessRow> m_monitorAccessRows = new List<MonitorAccessRow>();

        /// <summary>
        /// Day number, counted in days since 1970
        /// </summary>
        readonly long m_day;

        public DailyAccessData(long day)
        {
            m_day = day;
        }

        public List<MonitorAccessRow> MonitorAccessRows
        {
            get { return m_monitorAccessRows; }
        }

        public int TotalTimeInSeconds
        {
            get;
            set;
        }
    }
}
