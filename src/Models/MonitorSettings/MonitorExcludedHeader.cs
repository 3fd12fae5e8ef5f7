/*
 * Reads and writes a 16-byte header: an Int64 timestamp followed by two Int32 fields. Only the
 * timestamp is exposed. The version and reserved fields start at zero and pass through Load and
 * Save unchanged.
 */
using System.IO;

namespace GoldLimiterShared.Models.MonitorSettings
{
    public class MonitorExcludedHeader
    {
        int version = 0;
        int reserved = 0;

        public long Timestamp
        {
            get;
            set;
        }

        public MonitorExcludedHeader()
        {
        }

        public void Load(Stream stream)
        {
            var reader = new BinaryReader(stream);
            Timestamp = reader.ReadInt64();
            version = reader.ReadInt32();
            reserved = reader.ReadInt32();
        }

        public void Save(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Timestamp);
            writer.Write(version);
            writer.Write(reserved);
        }
    }
}
