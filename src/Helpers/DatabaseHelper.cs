using System;
using System.IO;
using GoldLimiterShared.Models;
using GoldLimiterShared.Models.Permission;

namespace GoldLimiterShared.Helpers
{
    /// <summary>
    /// Assists database and category lock loading
    /// </summary>
    public static class DatabaseHelper
    {
        #region Static readonly properties

            /// <summary>
            /// Contains all permissions types
            /// </summary>
            public static PermissionType[] AllPermissionTypes
            {
                get
                {
                    return m_permissionTypes;
                }
            }
            /// <summary>
            /// All database category types
            /// </summary>
            public static CategoryType[] AllDatabaseCategoryTypes
            {
                get
                {
                    return m_allCategoryTypes;
                }
            }
        #endregion

        #region Private static readonly fields

            /// <summary>
            /// All database category types as static readonly member
            /// </summary>
            private static readonly CategoryType[] m_allCategoryTypes = 
                new CategoryType[]
                {
                    CategoryType.SocialNetworking,
                    CategoryType.AdultAndPornography,
                    CategoryType.Gambling,
                    CategoryType.Chat,
                    CategoryType.DrugsAndAlcohol,
                    CategoryType.Games,
                    CategoryType.Proxy
                };

            /// <summary>
            /// Contains all permissions types
            /// </summary>
            private static readonly PermissionType[] m_permissionTypes = new PermissionType[]
            {
                 PermissionType.NormalLock,
                 PermissionType.TimeLock,
                 PermissionType.TotalLock,
                 PermissionType.DurationLock
            };

        #endregion

        
        /// <summary>
        /// Save string to stream
        /// </summary>
        /// <param name="stream">Stream to which to save string</param>
        /// <param name="value">String value</param>
        /// <param name="stringLength">MAX string length to save (chars count)</param>
        public static void SaveString(Stream stream, string value, int stringLength)
        {
            byte[] bytes = new byte[stringLength];
            // Get bytes for string
            System.Text.Encoding.ASCII.GetBytes(value, 0, Math.Min(value.Length, stringLength), bytes, 0);
            // Write bytes
            stream.Write(bytes, 0, stringLength);
        }

        /// <summary>
        /// Save string to stream
        /// </summary>
        /// <param name="stream">Stream to which to save string</param>
        /// <param name="value">String value</param>
        /// <param name="stringLength">MAX string length to save (chars count)</param>
        public static void SaveStringUnicode(Stream stream, string value, int stringLength)
        {
            byte[] bytes = new byte[stringLength * 2];
            // Get bytes for string
            System.Text.Encoding.Unicode.GetBytes(value, 0, Math.Min(value.Length, stringLength), bytes, 0);
            // Write bytes
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Read string from Stream
        /// </summary>
        /// <param name="stream">Stream to read from</param>
        /// <param name="stringLength">Maximum string length</param>
        /// <returns>Readed string</returns>
        public static string ReadStringUnicode(Stream stream, int stringLength)
        {
            byte[] bytes = new byte[stringLength * 2];
            stream.Read(bytes, 0, stringLength * 2);
            string returnString = System.Text.Encoding.Unicode.GetString(bytes);
            returnString = returnString.Split(new char[] { '\0' })[0];
            return returnString;
        }

        /// <summary>
        /// Reads string from Stream
        /// </summary>
        /// <param name="stream">Stream to read from</param>
        /// <param name="stringLength">Maximum string length</param>
        /// <returns>Readed string</returns>
        public static string ReadString(Stream stream, int stringLength)
        {
            byte[] bytes = new byte[stringLength];
            stream.Read(bytes, 0, stringLength);
            string returnString = System.Text.Encoding.ASCII.GetString(bytes);
            returnString = returnString.Split(new char[] { '\0' })[0];
            return returnString;
        }
    }
}
