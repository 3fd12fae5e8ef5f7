/*
 * Holds one category's total-lock timing and stores it as a 32-byte record. The ID and duration
 * are Int32, and the initial time, last update time and time left are Int64. Load must read the
 * fields in the same order that Save writes them.
 */
using System;
using System.IO;

namespace GoldLimiterShared.Models.Permission
{
    [Serializable]
    public class PermissionTotalLock
    {
        long m_lastUpdateTime;

        public int CategoryID
        {
            get;
            set;
        }

        public int TotalLockDuration
        {
            get;
            set;
        }

        public long TotalLockInitialTime
        {
            get;
            set;
        }

        public long TotalLockTimeLeft
        {
            get;
            set;
        }

        public PermissionTotalLock Clone()
        {
            // Every field is a value type, so this member-wise copy is fully independent of the
            // original.
            return (PermissionTotalLock)MemberwiseClone();
        }

        public void RemoveLock()
        {
            TotalLockDuration = 0;
            TotalLockInitialTime = 0;
            TotalLockTimeLeft = 0;
            m_lastUpdateTime = 0;
        }

        public void Load(Stream stream)
        {
            var reader = new BinaryReader(stream);
            CategoryID = reader.ReadInt32();
            TotalLockDuration = reader.ReadInt32();
            TotalLockInitialTime = reader.ReadInt64();
            // m_lastUpdateTime sits between the initial time and the time left in the record and
            // has no property. It is only set here and cleared by RemoveLock.
            m_lastUpdateTime = reader.ReadInt64();
            TotalLockTimeLeft = reader.ReadInt64();
        }

        public void Save(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(CategoryID);
            writer.Write(TotalLockDuration);
            writer.Write(TotalLockInitialTime);
            writer.Write(m_lastUpdateTime);
            writer.Write(TotalLockTimeLeft);
        }
    }
}
