using System;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.Permission
{
    /// <summary>
    /// Represents the permission base class
    /// </summary>
    [Serializable()]
    public abstract class Permission
    {
        #region Members
        /// <summary>
        /// Enum PermissionType, defines type of permission for permission class
        /// </summary>
        protected int m_permissionType;
        /// <summary>
        /// CategoryID (DomainID) to which this permission belongs to
        /// </summary>
        private int m_categoryID;
        #endregion

        #region Public properties

            /// <summary>
            /// Gets/sets CategoryID (DomainID to which this permission belongs to)
            /// </summary>
            public int CategoryID
            {
                get { return m_categoryID; }
                set { m_categoryID = value; }
            }

        #endregion

        #region Abstract methods

            /// <summary>
            /// Removes current lock and opens current permission,
            /// if permission is still set, current lock becomes
            /// useless, since permission will again overtake blocking
            /// </summary>
            public abstract void RemoveLock();

            /// <summary>
            /// Clones asked permission
            /// </summary>
            /// <returns>Clone of current permission</returns>
            public abstract Permission Clone();

        #endregion

        #region Public methods

            /// <summary>
            /// Saves current permission to given stream
            /// </summary>
            /// <param name="stream">Stream where permission will be saved</param>
            public virtual void Save(Stream stream)
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(m_permissionType);
                writer.Write(m_categoryID);
            }

            /// <summary>
            /// Makes new instance of permission with Permission Type
            /// and then loads it from stream
            /// </summary>
            /// <param name="stream">Stream from which permission will be loaded</param>
            /// <returns>New permission with values that are loaded from stream</returns>
            public static Permission CreateAndLoad(Stream stream)
            {
                BinaryReader reader = new BinaryReader(stream);
                PermissionType permissionType = (PermissionType)reader.ReadInt32();
                Permission permission;
                switch (permissionType)
                {
                    case PermissionType.NormalLock:
                        permission = new PermissionNormalLock();
                        break;
                    case PermissionType.TimeLock:
                        permission = new PermissionTimeLock();
                        break;
                    case PermissionType.DurationLock:
                        permission = new PermissionDurationLock();
                        break;
                    default:
                        throw new ArgumentException("Wrong permission type to load");
                }
                permission.Load(stream);
                return permission;
            }

        #endregion

        #region Protected methods

            /// <summary>
            /// Loads permission from given stream
            /// </summary>
            /// <param name="stream">Stream from which permission will be loaded</param>
            protected virtual void Load(Stream stream)
            {
                BinaryReader reader = new BinaryReader(stream);
                m_categoryID = reader.ReadInt32();
            }

        #endregion
    }
}
