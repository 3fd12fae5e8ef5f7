/*
 * Reads and writes the fixed-size block at the start of the category database, holding a
 * timestamp, a version, the number of categories and one trailing integer.
 */
using System.IO;

namespace GoldLimiterShared.Models
{
    internal class DatabaseHeader
    {
        private long m_timestamp;
        private int m_version;
        private int m_categoriesCount;

        public int Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        public long Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        public int CategoriesCount
        {
            get { return m_categoriesCount; }
            set { m_categoriesCount = value; }
        }

        /// <summary>
        /// 20 is the byte total of what Save writes: 8 for the long timestamp plus 4 each for
        /// version, category count and the trailing integer. Changing a field means changing this
        /// figure too.
        /// </summary>
        public static int SizeOf()
        {
            return 20;
        }

        internal void Save(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(m_timestamp);
            writer.Write(m_version);
            writer.Write(m_categoriesCount);
            // The trailing integer is always written as zero. Load reads it back and throws it
            // away, so it only takes up its 4 bytes.
            writer.Write(0);
        }

        internal void Load(Stream stream)
        {
            var reader = new BinaryReader(stream);
            m_timestamp = reader.ReadInt64();
            m_version = reader.ReadInt32();
            m_categoriesCount = reader.ReadInt32();
            reader.ReadInt32();
        }
    }
}
