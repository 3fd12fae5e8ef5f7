/*
 * Reads and writes a fixed 16-byte header: an Int64 timestamp, an Int32 version and an Int32
 * reserved value, in that order, in the little-endian form BinaryReader and BinaryWriter use.
 */
using System;
using System.Windows.Forms;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.AccessData
{
    public class MonitorAccessHeader
    {
        /// <summary>
        /// Nothing outside the class reads or sets these fields, so a new header saves as 16 zero
        /// bytes.
        /// </summary>
        private Int64 timestamp = 0;
        private Int32 version = 0;
        private Int32 reserved = 0;

        // Actual methods
        public void Load(Stream stream)
        {
            // To load the lengths
            BinaryReader reader = new BinaryReader(stream);

            // Read the params
            timestamp = reader.ReadInt64();
            version = reader.ReadInt32();
            reserved = reader.ReadInt32();
        }

        public void Save(Stream stream)
        {
            // To save the lengths
            BinaryWriter writer = new BinaryWriter(stream);

            // Write the params
            writer.Write(timestamp);
            writer.Write(version);
            writer.Write(reserved);
        }

        public MonitorAccessHeader()
        {
        }
    }
}
