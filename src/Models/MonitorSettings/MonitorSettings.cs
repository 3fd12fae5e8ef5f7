/*
 * Holds when and which sites to monitor: a set of weekdays, two from/to intervals in seconds, a
 * site selection mode and a list of domains. SetDefault, run by the constructor, fills in
 * defaults, and CopyTo makes a deep copy. Load and Save use a fixed binary layout in the same
 * field order, with the site list written as a count followed by each site.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.MonitorSettings
{
    public class MonitorSettings
    {
        /// <summary>
        /// Used here for the interval defaults and by MonitorResultRow for hour and day arithmetic.
        /// </summary>
        public const int SecondsInHour = 3600;

        // Monitoring General Settings
        public DayOfWeekFlag MonitorDays
        {
            get;
            set;
        }

        public int MonitorInterval1From
        {
            get;
            set;
        }

        public int MonitorInterval1To
        {
            get;
            set;
        }

        public int MonitorInterval2From
        {
            get;
            set;
        }

        public int MonitorInterval2To
        {
            get;
            set;

        }

        public MonitorSitesType MonitorSiteSettings
        {
            get;
            set;
        }

        public List<MonitorSettingsSite> SitesToMonitor
        {
            get;
            private set;
        }

        /// <summary>
        /// The target gets a new list of new site objects, so editing its sites does not touch this
        /// instance; the other values are plain copies.
        /// </summary>
        public void CopyTo(MonitorSettings settings)
        {
            settings.MonitorDays = MonitorDays;

            settings.MonitorInterval1From = MonitorInterval1From;
            settings.MonitorInterval1To = MonitorInterval1To;

            settings.MonitorInterval2From = MonitorInterval2From;
            settings.MonitorInterval2To = MonitorInterval2To;

            settings.MonitorSiteSettings = MonitorSiteSettings;

            settings.SitesToMonitor = new List<MonitorSettingsSite>();

            foreach (MonitorSettingsSite site in SitesToMonitor)
            {
                MonitorSettingsSite newSite = new MonitorSettingsSite();
                site.CopyTo(newSite);
                settings.SitesToMonitor.Add(newSite);
            }
        }

        public void SetDefault()
        {
            SitesToMonitor = new List<MonitorSettingsSite>();

            // Interval 1 runs from 9 × 3600 = 32400 to 17 × 3600 = 61200 seconds, interval 2 stays
            // at 0 to 0, and the days are Monday through Friday ORed together.
            MonitorInterval1From = SecondsInHour * 9;
            MonitorInterval1To = SecondsInHour * 17;
            MonitorInterval2From = 0;
            MonitorInterval2To = 0;

            MonitorSiteSettings = MonitorSitesType.MonitorAllSites;
            {
                MonitorDays = DayOfWeekFlag.Monday;
                MonitorDays |= DayOfWeekFlag.Tuesday;
                MonitorDays |= DayOfWeekFlag.Wednesday;
                MonitorDays |= DayOfWeekFlag.Thursday;
                MonitorDays |= DayOfWeekFlag.Friday;
            }
        }

        public MonitorSettings()
        {
            SetDefault();
        }

        public void Load(System.IO.Stream stream)
        {
            // To load the lengths
            BinaryReader reader = new BinaryReader(stream);

            // Days and site mode are stored as Int16, so their enum values must fit in 16 bits.
            // They are read in the same order Save writes them.
            MonitorDays = (DayOfWeekFlag)reader.ReadInt16();

            MonitorInterval1From = reader.ReadInt32();
            MonitorInterval1To = reader.ReadInt32();

            MonitorInterval2From = reader.ReadInt32();
            MonitorInterval2To = reader.ReadInt32();

            MonitorSiteSettings = (MonitorSitesType)reader.ReadInt16();

            // The list is replaced rather than appended to, so loading twice does not duplicate
            // sites.
            Int32 sitesToMonitorCount = reader.ReadInt32();
            SitesToMonitor = new List<MonitorSettingsSite>();
            for (int i = 0; i < sitesToMonitorCount; i++)
            {
                MonitorSettingsSite site = new MonitorSettingsSite();
                site.Load(stream);
                SitesToMonitor.Add(site);
            }
        }

        public void Save(System.IO.Stream stream)
        {
            // To save the lengths
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write((short)MonitorDays);

            writer.Write(MonitorInterval1From);
            writer.Write(MonitorInterval1To);

            writer.Write(MonitorInterval2From);
            writer.Write(MonitorInterval2To);

            writer.Write((short)MonitorSiteSettings);

            writer.Write(SitesToMonitor.Count);
            foreach (MonitorSettingsSite site in SitesToMonitor)
            {
                site.Save(stream);
            }
        }
    }
}
