using System;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.Permission
{
    [Serializable()]
    /// <summary>
    /// Represents simple locked or unlocked permission
    /// If locked, user cannot access to that site/category
    /// If unlocked, user is allowed access to that site/category
    /// </summary>
    public class PermissionNormalLock : Permission
    {
        #region Members
        /// <summary>
        /// m_locked = 0 if domain not locked, 1 if it is
        /// </summary>
        short m_locked ;
        #endregion

        #region Public properties

            /// <summary>
            /// Gets/sets if current permission is locked or not
            /// </summary>
            public bool Locked
            {
                get {
                    return (m_locked == 1)?true:false;
                }
                set
                {
                    if (value)
                    {
                        m_locked = 1;
                    }
                    else
                    {
                        m_locked = 0;
                    }
                }
            }

        #endregion

        /// <summary>
        /// Clones current permission
        /// </summary>
        /// <returns>Clone of current permission</returns>
        public override Permission Clone()
        {
            return (PermissionNormalLock)MemberwiseClone();
        }

        /// <summary>
        /// Removes current lock and opens current permission,
        /// if permission is still set, current lock becomes
        /// useless, since permission will again overtake blocking
        /// </summary>
        public override void RemoveLock()
        {
            Locked = false;
        }

        /// <summary>
        /// Loads permission from given stream
        /// </summary>
        /// <param name="stream">Stream from which permission will be loaded</param>
        protected override void Load(Stream stream)
        {
            base.Load(stream);
            BinaryReader reader = new BinaryReader(stream);
            m_locked = reader.ReadInt16();            
        }

        /// <summary>
        /// Saves current permission to given stream
        /// </summary>
        /// <param name="stream">Stream where permission will be saved</param>
        public override void Save(Stream stream)
        {
            base.Save(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(m_locked);
        }
        /// <summary>
        /// Ctor - initilize Permission type
        /// </summary>
        public PermissionNormalLock()
        {
            m_permissionType = (int)PermissionType.NormalLock;
        }
    }
}
