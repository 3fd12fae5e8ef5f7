/*
 * Stores one monitored domain as a string capped at DomainLength through DatabaseHelper, with
 * CopyTo used for the deep copy MonitorSettings makes.
 */
using System;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.MonitorSettings
{
    public class MonitorSettingsSite
    {
        /// <summary>
        /// Load and Save share this cap, so changing it shifts every record that follows.
        /// </summary>
        private const int DomainLength = 50;

        public String Domain
        {
            get;
            set;
        }

        public void CopyTo(MonitorSettingsSite newSite)
        {
            newSite.Domain = Domain;
        }

        public void Load(System.IO.Stream stream)
        {
            Domain = DatabaseHelper.ReadString(stream, DomainLength);
        }

        public void Save(System.IO.Stream stream)
        {
            DatabaseHelper.SaveString(stream, Domain, DomainLength);
        }
    }
}
