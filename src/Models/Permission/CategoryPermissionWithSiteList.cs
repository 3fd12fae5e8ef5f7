/*
 * Extends a category permission with a list of site strings that is cloned and stored along with
 * the base data. Save and Load each handle the base fields first and the list after them, as a
 * count followed by each site.
 */
using GoldLimiterShared.Helpers;
using System;
using System.Collections.Generic;
using System.IO;

namespace GoldLimiterShared.Models.Permission
{
    [Serializable()]
    public class CategoryPermissionWithSiteList : CategoryPermission
    {
        private List<string> m_siteList = new List<string>();

        public List<string> SiteList { get { return m_siteList; } }

        /// <summary>
        /// Besides the three lock objects, the site list is copied into a new list, so adding or
        /// removing sites on the clone leaves the source untouched.
        /// </summary>
        public override CategoryPermission Clone()
        {
            CategoryPermissionWithSiteList result = (CategoryPermissionWithSiteList)MemberwiseClone();
            result.m_normalLockPermissions = (PermissionNormalLock)m_normalLockPermissions.Clone();
            result.m_timeLockPermissions = (PermissionTimeLock)m_timeLockPermissions.Clone();
            result.m_durationPermissions = (PermissionDurationLock)m_durationPermissions.Clone();
            result.m_siteList = new List<string>();
            foreach (string site in m_siteList)
            {
                result.m_siteList.Add(site);
            }
            return result;
        }

        /// <summary>
        /// The base constructor runs first and sets Regular. Replacing it here makes Save write the
        /// tag that CreateAndLoad maps back to this class.
        /// </summary>
        public CategoryPermissionWithSiteList()
        {
            m_categoryPermissionType = (int)CategoryPermissionType.WithSiteList;
        }

        internal override void Save(Stream stream)
        {
            base.Save(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(m_siteList.Count);
            foreach (string site in m_siteList)
            {
                DatabaseHelper.SaveString(stream,site, SiteLength);
            }
        }
        /// <summary>
        /// Passed to both SaveString and ReadString, so the two must use the same value for the
        /// stored sites to line up.
        /// </summary>
        const int SiteLength = 20;

        /// <summary>
        /// A new list replaces the current one, so loading never appends to sites already held.
        /// </summary>
        protected override void Load(Stream stream)
        {
            base.Load(stream);
            BinaryReader reader = new BinaryReader(stream);
            int siteCount = reader.ReadInt32();
            m_siteList = new List<string>();
            for (int i = 0; i < siteCount; i++)
            {
                m_siteList.Add(DatabaseHelper.ReadString(stream, SiteLength));
            }
        }

    }
}
