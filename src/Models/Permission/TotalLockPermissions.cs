/*
 * Keeps one total-lock entry per category and writes or reads them as a binary list that starts
 * with a count. The constructor adds an entry for every database category type plus IDs 100 and
 * 101. Load discards that list and rebuilds it from the stream, so the stored count decides how
 * many entries exist afterwards. Lookups and lock removal match entries by casting a CategoryType
 * to its integer CategoryID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.Permission
{
    [Serializable]
    public class TotalLockPermissions
    {
        /// <summary>
        /// Load, Clone and CreateDefaultCategories replace this list outright, so a caller still
        /// holding the list that TotalLocks returned earlier keeps the old instance.
        /// </summary>
        List<PermissionTotalLock> m_totalLocks = new List<PermissionTotalLock>();

        public int CategoriesCount
        {
            get;
            private set;
        }

        public List<PermissionTotalLock> TotalLocks
        {
            get { return m_totalLocks; }
        }

        public void Save(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            // The count goes first so Load knows how many records follow. The writer is not
            // disposed, which leaves the caller's stream open.
            writer.Write(m_totalLocks.Count);
            foreach (PermissionTotalLock permission in m_totalLocks)
            {
                permission.Save(stream);
            }
        }

        public TotalLockPermissions Clone()
        {
            // MemberwiseClone copies CategoriesCount but would share the list, so the list is
            // replaced with one holding a copy of every entry.
            var clone = (TotalLockPermissions)MemberwiseClone();
            clone.m_totalLocks = new List<PermissionTotalLock>();
            foreach (PermissionTotalLock permission in m_totalLocks)
            {
                clone.m_totalLocks.Add(permission.Clone());
            }
            return clone;
        }

        public void Load(Stream stream)
        {
            var reader = new BinaryReader(stream);
            // This stored value, not the size of the default list, bounds the read loop below.
            CategoriesCount = reader.ReadInt32();
            m_totalLocks = new List<PermissionTotalLock>();
            for (int i = 0; i < CategoriesCount; i++)
            {
                var totalLock = new PermissionTotalLock();
                totalLock.Load(stream);
                m_totalLocks.Add(totalLock);
            }
        }

        public TotalLockPermissions()
        {
            CreateDefaultCategories();
        }

        void CreateDefaultCategories()
        {
            m_totalLocks = new List<PermissionTotalLock>();

            PermissionTotalLock totalLock;

            foreach (var categoryType in DatabaseHelper.AllDatabaseCategoryTypes)
            {
                totalLock = new PermissionTotalLock();
                totalLock.CategoryID = (int)categoryType;
                m_totalLocks.Add(totalLock);
            }

            totalLock = new PermissionTotalLock();
            totalLock.CategoryID = (int)CategoryType.Custom;
            m_totalLocks.Add(totalLock);

            totalLock = new PermissionTotalLock();
            totalLock.CategoryID = (int)CategoryType.Exceptions;
            m_totalLocks.Add(totalLock);
        }


        public void RemoveLocks(CategoryType categoryType)
        {
            // Stops at the first matching ID. RemoveLock zeroes that entry's durations and times
            // but leaves the entry in the list. An unknown category changes nothing.
            foreach (PermissionTotalLock totalLock in m_totalLocks)
            {
                if (totalLock.CategoryID == (int)categoryType)
                {
                    totalLock.RemoveLock();
                    break;
                }
            }
        }

        public PermissionTotalLock FindTotalLock(CategoryType categoryType)
        {
            foreach (PermissionTotalLock totalLock in m_totalLocks)
            {
                if (totalLock.CategoryID == (int)categoryType)
                {
                    return totalLock;
                }
            }
            return null;
        }

        public void RemoveLocks()
        {
            foreach (PermissionTotalLock totalLock in m_totalLocks)
            {
                totalLock.RemoveLock();
            }
        }
    }
}
