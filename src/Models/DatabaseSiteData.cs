/*
 * Represents one watched site inside a category: a URL, a SiteComparisonCheck rule and a list of
 * IP address strings. Save writes a zero integer, the URL with fixed length 50, the rule as a
 * 16-bit value, the IP count, and then each IP with fixed length 20. Load reads these back in
 * exactly the same order. Sites are stored back to back inside a category body without offsets, so
 * Save and Load must change together, and any size change moves every byte after it.
 */
using System.Collections.Generic;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models
{
    public class DatabaseSiteData
    {
        private string m_url;
        private SiteComparisonCheck m_siteComparisonCheck;
        /// <summary>
        /// Every IP string is stored with this fixed length on both save and load.
        /// </summary>
        private const int IpAddressLength = 20;
        private List<string> m_ipAddresses = new List<string>();

        public SiteComparisonCheck SiteComparisonCheck
        {
            get { return m_siteComparisonCheck; }
            set { m_siteComparisonCheck = value; }
        }

        public List<string> IPAddresses
        {
            get { return m_ipAddresses; }
        }

        public string Url
        {
            get { return m_url; }
            set { m_url = value; }
        }

        public DatabaseSiteData()
        {
            
        }

        public DatabaseSiteData(string url)
        {
            m_url = url;
        }

        /// <summary>
        /// The IP list is copied into a new list, so adding or removing addresses on the copy
        /// leaves the original alone.
        /// </summary>
        public DatabaseSiteData(DatabaseSiteData original)
        {
            m_url = original.m_url;
            m_siteComparisonCheck = original.m_siteComparisonCheck;
            m_ipAddresses = new List<string>();
            m_ipAddresses.AddRange(original.m_ipAddresses);
        }

        internal void Load(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // The placeholder integer written first by Save is read and ignored.
            reader.ReadInt32();

            m_url = DatabaseHelper.ReadString(stream, 50);

            // Save narrows the rule to a short, so only rule values that fit in 16 bits survive a
            // save and load.
            m_siteComparisonCheck = (SiteComparisonCheck) reader.ReadInt16();

            var ipCount = reader.ReadInt32();

            m_ipAddresses = new List<string>();

            for (int i = 0; i < ipCount; i++)
            {
                // IP strings are added exactly as read, with no trimming.
                var ipAddress = DatabaseHelper.ReadString(stream, IpAddressLength);
                m_ipAddresses.Add(ipAddress);
            }

        }

        internal void Save(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(0);

            DatabaseHelper.SaveString(stream, m_url, 50);

            writer.Write((short)m_siteComparisonCheck);

            writer.Write(m_ipAddresses.Count);
            foreach (var ip in m_ipAddresses)
            {
                DatabaseHelper.SaveString(stream, ip, IpAddressLength);
            }
        }
    }
}
