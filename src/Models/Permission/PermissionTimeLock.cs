using System;
using System.Collections.Generic;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.Permission
{
    [Serializable()]
    /// <summary>
    /// Represents permission locked for a period of time. Permission has time settings for week.
    /// If permission is currently locked (i.e. it is current time period and day is locked for permission, access to site/category is blocked),
    /// if not, than permission is open for access.
    /// </summary>
    public class PermissionTimeLock : Permission
    {

        #region Members
        /// <summary>
        /// Settings that are appropriate for time lock.<br/>
        /// Note that next rules are applied in the lock 'array system':<br/>
        /// For time check rules, current week is represented in one-dimensional list that has 7 elements. Each
        /// element in the list represents one day in time lock. Every time lock element (for current day),
        /// represent one byte, where every bit has it's own meaning: 1 - lock, 0 - not locked.
        /// This way, every byte represents half an hour lock check.
        /// </summary>
        private List<byte[]> m_timeSettings;
        #endregion

        #region Public properties

            /// <summary>
            /// Gets/Sets the whole time settings array
            /// Note that next rules are applied in the 'array system':
            /// First dimension of byte list represents the day. indexes:
            /// 0: Monday
            /// 1: Tuesday
            /// 2: Wednesday
            /// 3: Thursday
            /// 4: Friday
            /// 5: Saturday
            /// 6: Sunday
            /// Dimension inside the list represents 48 elements, because every element represents
            /// one half an hour
            /// So for a whole day, we have 48 halfs an hour bytes, which we use.
            /// Value 1 in element means that in that half an hour element is LOCKED
            /// value 0 means that element is OPEN
            /// So for current we have:
            /// first dimension index (0 - 6) for every day, and
            /// second dimension index (0 - 47) for every half of an hour (48 halfs)
            /// </summary>
            public List<byte[]> TimeSettings
            {
                get { return m_timeSettings; }
                set { m_timeSettings = value; }
            }

        #endregion


        /// <summary>
        /// Check if this permission is blocked for asked date
        /// </summary>
        /// <param name="time">Asked time</param>
        /// <returns>true if blocked for asked datetime, false otherwise</returns>
        public bool IsBlocked(DateTime time)
        {
            // Get day of asked time
            int day = (int)time.DayOfWeek;
            day--;
            if (day < 0)
            {
                day = 6;
            }
            // Get the day we need
            byte[] currentDay = m_timeSettings[day];

            // Get hour value right now
            int hourIndex = time.Hour * 2;
            // Add more hours if we are in second half an hour
            int minutes = (time.Minute >= 30) ? (1) : (0);
            hourIndex += minutes;
            // Now check this hour for lock
            if (currentDay[hourIndex] == 1)
            {
                return true; // Blocked for this hour and minutes
            }

            return false; // This time is allowed
        }

        /// <summary>
        /// Clones current permission, including its time settings
        /// </summary>
        /// <returns>Clone of current permission</returns>
        public override Permission Clone()
        {
            PermissionTimeLock newPermission = (PermissionTimeLock )(MemberwiseClone());
            // Initilize new time settings
            newPermission.m_timeSettings = new List<byte[]>();
            // Copy it's content
            foreach (byte[] time in m_timeSettings)
            {
                newPermission.m_timeSettings.Add((byte[])time.Clone());
            }
            // Return new permission clone
            return newPermission;
        }

        /// <summary>
        /// Removes current lock and opens current permission,
        /// if permission is still set, current lock becomes
        /// useless, since permission will again overtake blocking
        /// </summary>
        public override void RemoveLock()
        {
            InitializeTimeLockArray();
        }

        /// <summary>
        /// Saves current permission to given stream
        /// </summary>
        /// <param name="stream">Stream where permission will be saved</param>
        public override void Save(Stream stream)
        {
            base.Save(stream);
            BinaryWriter writer = new BinaryWriter(stream);
            // Save the array
            foreach (byte[] bytes in m_timeSettings)
            {
                writer.Write(bytes); // 48 bytes
            }
        }

        /// <summary>
        /// Loads permission from given stream
        /// </summary>
        /// <param name="stream">Stream from which permission will be loaded</param>
        protected override void Load(Stream stream)
        {
            base.Load(stream);
            BinaryReader reader = new BinaryReader(stream);
            // We have 7 arrays of 48 bytes
            m_timeSettings = new List<byte[]>();
            for (int i = 0; i < 7; i++)
            {
                m_timeSettings.Add(reader.ReadBytes(48));
            }
        }

        /// <summary>
        /// Initializes tim lock array, by initiliazing time lock array
        /// of 7 sub arrays of 48 bytes values. Every byte values represents one
        /// element of week, 0 - open, 1 locked
        /// </summary>
        private void InitializeTimeLockArray()
        {
            m_timeSettings = new List<byte[]>();
            for (int i = 0; i < 7; i++)
            { // 7 days
                m_timeSettings.Add(new byte[48]);
            }
        }

        #region Public constructor

            /// <summary>
            /// Constructor
            /// Initializes time lock array
            /// </summary>
            public PermissionTimeLock()
            {
                m_permissionType = (int)PermissionType.TimeLock;
                InitializeTimeLockArray();
            }

        #endregion
    }
}
