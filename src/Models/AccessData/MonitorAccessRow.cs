using System.Linq;
using System.IO;

namespace GoldLimiterShared.Models.AccessData
{
    /// <summary>
    /// Class defines the row in authorization / access file
    /// A row contains:
    /// 1. Domain ID [4 bytes, int]
    /// 2. Time of access [8 bytes, long]
    /// 3. Duration of access [2 bytes, short] 
    /// </summary>
    public class MonitorAccessRow
    {
        /// <summary>
        /// Domain ID of domain in access
        /// </summary>
        public int DomainId { get; set; }

        /// <summary>
        /// Time of access
        /// </summary>
        public long AccessTime { get; set; }

        /// <summary>
        /// Duration of access in seconds
        /// </summary>
        public short Duration { get; set; }

        /// <summary>
        /// Loads row from stream
        /// </summary>
        /// <param name="stream">Stream from which the row has to be loaded</param>
        public void Load(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            DomainId = reader.ReadInt32();
            AccessTime = reader.ReadInt64();
            Duration = reader.ReadInt16();
        }

        /// <summary>
        /// Saves a row to a given stream
        /// </summary>
        /// <param name="stream">Stream to write row to</param>
        public void Save(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(DomainId);
            writer.Write(AccessTime);
            writer.Write(Duration);
        }
    }
}
