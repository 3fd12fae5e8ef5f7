/*
 * Represents one monitored domain in a tree, with its subdomains, its parent and its per-day
 * access data. Only the ID and the domain name are written to or read from a stream.
 */
using System.Collections.Generic;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.AccessData
{
    public class MonitorDomainRow
    {
        public const int DomainLength = 256;
        readonly Dictionary<long, DailyAccessData> m_dailyAccessData = new Dictionary<long, DailyAccessData>();
        readonly Dictionary<string, MonitorDomainRow> m_subDomains = new Dictionary<string, MonitorDomainRow>();

        public int Id
        {
            get;
            set;
        }

        public string Domain
        {
            get;
            set;
        }

        public MonitorDomainRow Parent
        {
            get;
            set;
        }

        public Dictionary<string, MonitorDomainRow> SubDomains
        {
            get { return m_subDomains; }
        }

        public Dictionary<long, DailyAccessData> DailyAccessData
        {
            get { return m_dailyAccessData; }
        }

        public void Load(Stream stream)
        {
            // Load resets only the daily data. Subdomains and Parent keep their current values
            // because they are not part of the stored record.
            m_dailyAccessData.Clear();

            var reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            // DomainLength is passed both here and in Save, so the two stay aligned on the same
            // field.
            Domain = DatabaseHelper.ReadString(stream, MonitorDomainRow.DomainLength);
        }

        public void Save(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id);
            DatabaseHelper.SaveString(stream, Domain, DomainLength);
        }
    }
}
