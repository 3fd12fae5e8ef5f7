using System;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.Permission
{
    [Serializable()]
    /// <summary>
    /// Represents a permission which is locked when it's daily quota is consumed.<br/>
    /// Duration lock can be (and is) used with other locks, such as time lock, total lock
    /// etc. Total lock is locked anyways all the time, so the primer is to be used
    /// with the time lock. Total quota is meant to be used for some special cases like,
    /// for example for total site block (so domain can be used only for instance one hour during the day).<br/>
    /// <br />
    /// Note that developer responsibility is to set 'Daily Spent' and 'Daily Allowed usage'.
    /// It provides much more stability since developer can manage with logic rules. 
    /// </summary>
    public class PermissionDurationLock : Permission
    {
        #region Members
        /// <summary>
        /// Daily quota of time (in seconds)
        /// </summary>
        private int m_dailyAllowedUsage;
        /// <summary>
        /// Daily spent time (in seconds)
        /// </summary>
        private int m_dailySpent; // How many seconds user spend on this domain
        /// <summary>
        /// Day of the year last time this permission spent time
        /// </summary>
        private long m_dayOfYear;
        /// <summary>
        /// Next time of access (timestamp)
        /// </summary>
        private long m_nextUpdateTime;
        #endregion

        #region Public properties
        /// <summary>
        /// Gets/sets daily quota time (in seconds)
        /// </summary>
        public int DailyAllowedUsage
        {
            get { return m_dailyAllowedUsage; }
            set { m_dailyAllowedUsage = value; }
        }

        /// <summary>
        /// Gets/sets daily spent time (in seconds)
        /// </summary>
        public int DailySpent
        {
            get { return m_dailySpent; }
            set { m_dailySpent = value; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Clones current permission
        /// </summary>
        /// <returns>Clone of current permission</returns>
        public override Permission Clone()
        {
            return (PermissionDurationLock)MemberwiseClone();
        }

        /// <summary>
        /// Removes current lock and opens current permission,
        /// if permission is still set, current lock becomes
        /// useless, since permission will again overtake blocking
        /// </summary>
        /// <remarks>
        /// For lack of a better solution this code resets all settings
        /// of a permmission, which practicaly removes the lock without
        /// need of implementing a public interface with new methods, which
        /// would pollute the design.
        /// </remarks>
        public override void RemoveLock()
        {
            m_dailyAllowedUsage = 0;
            m_dailySpent = 0;
            m_dayOfYear = 0;
            m_nextUpdateTime = 0;
        }

        /// <summary>
        /// Saves current permission to given stream
        /// </summary>
        /// <param name="stream">Stream where permission will be saved</param>
        public override void Save(Stream stream)
        {
            base.Save(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(m_dailyAllowedUsage);
            writer.Write(m_dailySpent);
            writer.Write(m_dayOfYear);
            writer.Write(m_nextUpdateTime);
        }

        /// <summary>
        /// Loads permission from given stream
        /// </summary>
        /// <param name="stream">Stream from which permission will be loaded</param>
        protected override void Load(Stream stream)
        {
            base.Load(stream);
            BinaryReader reader = new BinaryReader(stream);
            m_dailyAllowedUsage = reader.ReadInt32();
            m_dailySpent = reader.ReadInt32();
            m_dayOfYear = reader.ReadInt64();
            m_nextUpdateTime = reader.ReadInt64();
        }
        #endregion

        #region Public constructor
        /// <summary>
        /// Initilize Permission type
        /// </summary>
        public PermissionDurationLock()
        {
            m_permissionType = (int)PermissionType.DurationLock;
        }
        #endregion
    }
}
