/*
 * Reads and writes a fixed 20-byte header: an Int64 Timestamp, then the Int32 version,
 * LastUniqueId and reserved values, in that order.
 */
using System;
using System.IO;

namespace GoldLimiterShared.Models.AccessData
{
    public class MonitorDomainHeader
    {
        /// <summary>
        /// version and reserved have no accessor, so they are only carried from Load to Save; a new
        /// header writes them as 0.
        /// </summary>
        private Int32 version = 0;
        public Int64 Timestamp
        {
            get;
            set;
        }

        private Int32 lastUniqueId = 0;

        public Int32 LastUniqueId
        {
            get
            {
                return lastUniqueId;
            }
            set
            {
                lastUniqueId = value;
            }
        }
        private Int32 reserved = 0;

        public MonitorDomainHeader()
        {
        }
        

        /// <summary>
        /// The reader is not disposed, so the stream stays open for the records that follow. Save
        /// must keep this same field order.
        /// </summary>
        public void Load(Stream stream)
        {
            // To load the lengths
            BinaryReader reader = new BinaryReader(stream);

            // Read the params
            Timestamp = reader.ReadInt64();
            version = reader.ReadInt32();
            lastUniqueId = reader.ReadInt32();
            reserved = reader.ReadInt32();
        }

        public void Save(Stream stream)
        {
            // To save the lengths
            BinaryWriter writer = new BinaryWriter(stream);
            // Write the params
            writer.Write(Timestamp);
            writer.Write(version);
            writer.Write(lastUniqueId);
            writer.Write(reserved);
        }
    }
}
