/*
 * Holds a category's id and its three lock permissions (normal, time and duration) and stores them
 * in a binary stream. The saved form is a type tag, the id, a count, and the three permissions in
 * that order. CreateAndLoad reads the tag to pick this class or the site-list subclass, which then
 * reads the rest through its own Load, so Save and Load must change together.
 */
using System;
using System.IO;

namespace GoldLimiterShared.Models.Permission
{
    [Serializable()]
    public class CategoryPermission
    {
        /// <summary>
        /// Written first by Save. A subclass constructor overwrites it after this class's
        /// constructor has set Regular.
        /// </summary>
        protected int m_categoryPermissionType;
        private int m_categoryID;
        protected PermissionNormalLock m_normalLockPermissions;
        protected PermissionDurationLock m_durationPermissions;
        protected PermissionTimeLock m_timeLockPermissions;


        public int CategoryID
        {
            get { return m_categoryID; }
            set { m_categoryID = value; }
        }

        public PermissionNormalLock NormalLockPermissions { get { return m_normalLockPermissions; } }
        public PermissionDurationLock DurationPermissions { get { return m_durationPermissions; } }
        public PermissionTimeLock TimeLockPermissions { get { return m_timeLockPermissions; } }
        
        public void CreateDefaultPermissions()
        {
            m_normalLockPermissions = new PermissionNormalLock();
            m_durationPermissions = new PermissionDurationLock();
            m_timeLockPermissions = new PermissionTimeLock();
        }

        /// <summary>
        /// MemberwiseClone copies the reference fields, so each lock object is cloned again to keep
        /// the copy from sharing them.
        /// </summary>
        public virtual CategoryPermission Clone()
        {
            CategoryPermission result = (CategoryPermission)MemberwiseClone();
            result.m_normalLockPermissions = (PermissionNormalLock)m_normalLockPermissions.Clone();
            result.m_timeLockPermissions = (PermissionTimeLock)m_timeLockPermissions.Clone();
            result.m_durationPermissions = (PermissionDurationLock)m_durationPermissions.Clone();

            return result;
        }

        public CategoryPermission()
        {
            m_categoryPermissionType = (int)CategoryPermissionType.Regular;
            CreateDefaultPermissions();
        }

        internal void RemoveLocks()
        {
            m_normalLockPermissions.RemoveLock();
            m_timeLockPermissions.RemoveLock();
            m_durationPermissions.RemoveLock();

        }

        /// <summary>
        /// Written after the id as the number of permission blocks that follow. Load reads it but
        /// always reads three.
        /// </summary>
        private int PERMISSION_COUNT = 3;

        internal virtual void Save(Stream stream)
        {
            // The writer is not disposed, so the stream stays open for the blocks written after
            // it.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(m_categoryPermissionType);
            writer.Write(m_categoryID);
            writer.Write(PERMISSION_COUNT);

            m_normalLockPermissions.Save(stream);
            m_timeLockPermissions.Save(stream);
            m_durationPermissions.Save(stream);

        }

        /// <summary>
        /// Reads only the type tag here. An unknown tag throws ArgumentException before any further
        /// bytes are read.
        /// </summary>
        internal static CategoryPermission CreateAndLoad(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            CategoryPermissionType categoryPermissionType = (CategoryPermissionType)reader.ReadInt32();
            CategoryPermission result;
            switch (categoryPermissionType)
            {
                case CategoryPermissionType.Regular:
                    result = new CategoryPermission();
                    break;
                case CategoryPermissionType.WithSiteList:
                    result = new CategoryPermissionWithSiteList();
                    break;
                default:
                    throw new System.ArgumentException("Category permission type is not correct");
            }

            result.Load(stream);
            return result;
        }
        protected virtual void Load(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            m_categoryID = reader.ReadInt32();
            // The count is consumed to stay aligned with Save's layout. Each block must come back
            // as the matching lock class in the order normal, time, duration, or the cast throws
            // InvalidCastException.
            int permissionsCount = reader.ReadInt32();
            m_normalLockPermissions = (PermissionNormalLock)Permission.CreateAndLoad(stream);
            m_timeLockPermissions = (PermissionTimeLock)Permission.CreateAndLoad(stream);
            m_durationPermissions = (PermissionDurationLock)Permission.CreateAndLoad(stream);
        }
    }
}
