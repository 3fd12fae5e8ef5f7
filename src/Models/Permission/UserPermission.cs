/*
 * Represents one user account with a password, a description, three flags and a list of
 * per-category permissions, and reads or writes it as a fixed-order binary record. The constructor
 * fills the list with defaults, Load replaces everything from a stream, and Clone copies the list
 * deeply. Lock removal and lookups find list entries by CategoryID.
 */
using System;
using System.IO;
using System.Collections.Generic;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.Permission
{
    [Serializable()]
    public class UserPermission
    {
        /// <summary>
        /// Length caps passed to DatabaseHelper; Load and Save must use the same values for records
        /// to line up.
        /// </summary>
        private const Int32 UsernameLength = 20;
        private const Int32 PasswordLength = 40;
        private const Int32 DescriptionLength = 250;

        /// <summary>
        /// Has no initializer, so Username is null until set or loaded, while the password and
        /// description start empty.
        /// </summary>
        private string m_username;
        public string Username
        {
            get
            {
                return m_username;
            }
            set
            {
                m_username = value;
            }
        }
        private string m_password = String.Empty;
        public string Password
        {
            get
            {
                return m_password;
            }
            set
            {
                m_password = value;
            }
        }
        private string m_description = String.Empty;
        public string Description
        {
            get
            {
                return m_description;
            }
            set
            {
                m_description = value;
            }
        }
        // To maintain backwards compatibility
        private short m_deletable = 1;
        /// <summary>
        /// Each flag is kept as a short that is written to the file as it is. The getter treats
        /// only 1 as true, so a stored 0 or any other value reads as false. New instances default
        /// to 1, which reads as true.
        /// </summary>
        public Boolean Deletable
        {
            get
            {
                return (m_deletable == 1);
            }
            set
            {
                m_deletable = (value ? (short)1 : (short)0);
            }
        }
        // To maintain backwards compatibility
        private short m_canBeModified = 1;
        public Boolean CanBeModified
        {
            get
            {
                return (m_canBeModified == 1);
            }
            set
            {
                m_canBeModified = (value ? (short)1 : (short)0);
            }
        }
        // To maintain backwards compatibility
        private short m_requiresPassword = 1;
        public Boolean RequiresPassword
        {
            get
            {
                return (m_requiresPassword == 1);
            }
            set
            {
                m_requiresPassword = (value ? (short)1 : (short)0);
            }
        }

        private List<CategoryPermission> m_categoryPermissions = new List<CategoryPermission>();
        public List<CategoryPermission> CategoryPermissions
        {
            get
            {
                return m_categoryPermissions;
            }
        }

        // Helper methods
        public void RemoveLocks()
        {
            // Removes locks on every category entry; the overload below targets one category
            // through FindCategoryPermission.
            foreach (CategoryPermission categoryPermission in m_categoryPermissions)
            {
                categoryPermission.RemoveLocks();
            }
        }

        /// <summary>
        /// Returns the first entry whose CategoryID equals the enum's integer value, or null when
        /// none does. RemoveLocks(CategoryType) does nothing on such a miss.
        /// </summary>
        public CategoryPermission FindCategoryPermission(CategoryType categoryType)
        {
            foreach (CategoryPermission categoryPermission in m_categoryPermissions)
            {
                if (categoryPermission.CategoryID == (int)categoryType)
                {
                    return categoryPermission;
                }
            }

            return null;
        }

        public void RemoveLocks(CategoryType categoryType)
        {
            CategoryPermission categoryPermission = FindCategoryPermission(categoryType);
            if (categoryPermission != null)
            {
                categoryPermission.RemoveLocks();
            }
        }

        /// <summary>
        /// Replaces the list with one plain CategoryPermission per value in
        /// DatabaseHelper.AllDatabaseCategoryTypes, then appends two CategoryPermissionWithSiteList
        /// entries for Custom and Exceptions. The list therefore mixes two types, which Save and
        /// Load must both handle.
        /// </summary>
        public void CreateDefaultCategoryPermissions()
        {
            m_categoryPermissions = new List<CategoryPermission>();
            foreach (CategoryType categoryType in DatabaseHelper.AllDatabaseCategoryTypes)
            {
                // Normal one
                CategoryPermission categoryPermission = new CategoryPermission();

                categoryPermission.CategoryID = (int)categoryType;
                m_categoryPermissions.Add(categoryPermission);
            }

            // Extra - Time Exceptions
            {
                CategoryPermission categoryPermission = new CategoryPermissionWithSiteList();

                categoryPermission.CategoryID = (int)CategoryType.Custom;
                m_categoryPermissions.Add(categoryPermission);
            }
            // Extra - Tracking Exceptions
            {
                CategoryPermission categoryPermission = new CategoryPermissionWithSiteList();

                categoryPermission.CategoryID = (int)CategoryType.Exceptions;
                m_categoryPermissions.Add(categoryPermission);
            }
        }

        // Actual methods
        public void Save(Stream stream)
        {
            // To save the lengths
            BinaryWriter writer = new BinaryWriter(stream);

            // Write the header
            DatabaseHelper.SaveString(stream, m_username, UsernameLength);
            DatabaseHelper.SaveString(stream, m_password, PasswordLength);
            DatabaseHelper.SaveString(stream, m_description, DescriptionLength);

            // Write the params
            writer.Write(m_deletable);
            // The flags are written in the order deletable, requires-password, can-be-modified,
            // which differs from their declaration order; Load reads them in this same order.
            writer.Write(m_requiresPassword);
            writer.Write(m_canBeModified);

            // Write the heart of the category
            writer.Write(m_categoryPermissions.Count);
            // The count comes first so Load knows how many entries to read; for example, 5 entries
            // write 5 and then five records.
            foreach (CategoryPermission categoryPermission in m_categoryPermissions)
            {
                categoryPermission.Save(stream);
            }
        }

        /// <summary>
        /// Starts with the default permission list, which Load later replaces.
        /// </summary>
        public UserPermission()
        {
            CreateDefaultCategoryPermissions();
        }

        /// <summary>
        /// MemberwiseClone copies the strings and short flags. The list is then replaced with
        /// clones of each entry, so changes to the copy's permissions do not reach the original.
        /// </summary>
        public UserPermission Clone()
        {
            UserPermission newUserPermission = (UserPermission)this.MemberwiseClone();
            newUserPermission.m_categoryPermissions = new List<CategoryPermission>();

            foreach (CategoryPermission categoryPermission in m_categoryPermissions)
            {
                newUserPermission.m_categoryPermissions.Add(categoryPermission.Clone());
            }

            return newUserPermission;
        }

        public void Load(Stream stream)
        {
            // To load the lengths
            BinaryReader reader = new BinaryReader(stream);

            // Read the header
            m_username = DatabaseHelper.ReadString(stream, UsernameLength);
            m_password = DatabaseHelper.ReadString(stream, PasswordLength);
            m_description = DatabaseHelper.ReadString(stream, DescriptionLength);

            // Read the params
            m_deletable = reader.ReadInt16();
            m_requiresPassword = reader.ReadInt16();
            m_canBeModified = reader.ReadInt16();
            Int32 categoryPermissionCount = reader.ReadInt32();

            // A new list replaces the constructor's defaults, so the loaded record alone decides
            // the permissions.
            m_categoryPermissions = new List<CategoryPermission>();
            for (int i = 0; i < categoryPermissionCount; i++)
            {
                // Entries come from CategoryPermission.CreateAndLoad rather than a constructor,
                // because the list can hold both CategoryPermission and
                // CategoryPermissionWithSiteList objects.
                CategoryPermission categoryPermission = CategoryPermission.CreateAndLoad(stream);
                m_categoryPermissions.Add(categoryPermission);
            }
        }
    }
}
