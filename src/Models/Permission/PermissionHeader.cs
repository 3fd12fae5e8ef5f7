/*
 * Reads and writes the header of the permissions data: timestamp, version, offline-mode time, user
 * count, admin password, secret question and answer, the default and current user names, and the
 * current user's offset. Strings go through DatabaseHelper with fixed length constants, and the
 * secret question is stored as its enum's integer. Save remembers where the offset field landed,
 * so SaveCurrentUserOffset can later overwrite only that field in place without rewriting the rest
 * of the header.
 */
using System;
using System.IO;
using GoldLimiterShared.Controllers;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.Permission
{
    public class PermissionHeader
    {
        /// <summary>
        /// Save and Load pass the same constant for each string field, and the two must stay in
        /// step for the later fields to line up.
        /// </summary>
        const int UsernameLength = 20;
        const int PasswordLength = 40;
        const int SecretAnswerLength = 30;

        string m_adminPassword = string.Empty;

        long m_timestamp;
        int m_version;
        int m_usersCount;
        SecretQuestion m_secretQuestion;
        string m_secretAnswer = string.Empty;

        string m_defaultUser = string.Empty;
        string m_currentUser = string.Empty;
        long m_currentUserOffset;
        /// <summary>
        /// The stream position of the offset field, set only by Save. Zero means Save has not run
        /// on this instance, which includes an instance that has only been loaded.
        /// </summary>
        long m_currentUserOffsetPropertyPosition;

        long m_offlineModeTime;

        public long OfflineModeTime
        {
            get { return m_offlineModeTime; }
            set { m_offlineModeTime = value; }
        }

        public string SecretAnswer
        {
            get { return m_secretAnswer; }
            set { m_secretAnswer = value; }
        }

        public SecretQuestion SecretQuestion
        {
            get { return m_secretQuestion; }
            set { m_secretQuestion = value; }
        }

        public string AdminPassword
        {
            get { return m_adminPassword; }
            set { m_adminPassword = value; }
        }

        public long CurrentUserOffset
        {
            get { return m_currentUserOffset; }
            set { m_currentUserOffset = value; }
        }

        public long Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }
        public int Version
        {
            get { return m_version; }
            set { m_version = value; }
        }
        public int UsersCount
        {
            get { return m_usersCount; }
            set { m_usersCount = value; }
        }
        public string CurrentUser
        {
            get { return m_currentUser; }
            set { m_currentUser = value; }
        }
        public string DefaultUser
        {
            get { return m_defaultUser; }
            set { m_defaultUser = value; }
        }

        public void SaveCurrentUserOffset(Stream stream)
        {
            // Does nothing until Save has recorded the position. The stream must be the same
            // seekable stream that Save wrote to.
            if (m_currentUserOffsetPropertyPosition != 0)
            {
                // The earlier position is restored afterwards, so a caller that goes on reading or
                // writing is not affected by this in-place update.
                long oldPos = stream.Position;

                stream.Seek(m_currentUserOffsetPropertyPosition, SeekOrigin.Begin);
                var writer = new BinaryWriter(stream);
                writer.Write(m_currentUserOffset);

                stream.Seek(oldPos, SeekOrigin.Begin);
            }
        }

        public void Save(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(m_timestamp);
            writer.Write(m_version);
            writer.Write(m_offlineModeTime);
            writer.Write(m_usersCount);

            DatabaseHelper.SaveString(stream, m_adminPassword, PasswordLength);

            writer.Write((int)m_secretQuestion);

            DatabaseHelper.SaveString(stream, m_secretAnswer, SecretAnswerLength);

            DatabaseHelper.SaveString(stream, m_defaultUser, UsernameLength);
            DatabaseHelper.SaveString(stream, m_currentUser, UsernameLength);

            // Captured just before the offset is written, so it points at exactly those eight
            // bytes.
            m_currentUserOffsetPropertyPosition = stream.Position;
            writer.Write(m_currentUserOffset);
        }

        /// <summary>
        /// The field order must mirror Save exactly because the record has no field tags. The
        /// secret question is cast back from its stored integer.
        /// </summary>
        public void Load(Stream stream)
        {
            var reader = new BinaryReader(stream);
            m_timestamp = reader.ReadInt64();
            m_version = reader.ReadInt32();
            m_offlineModeTime = reader.ReadInt64();
            m_usersCount = reader.ReadInt32();

            m_adminPassword = DatabaseHelper.ReadString(stream, PasswordLength);
            m_secretQuestion = (SecretQuestion)reader.ReadInt32();
            m_secretAnswer = DatabaseHelper.ReadString(stream, SecretAnswerLength);

            m_defaultUser = DatabaseHelper.ReadString(stream, UsernameLength);
            m_currentUser = DatabaseHelper.ReadString(stream, UsernameLength);
            m_currentUserOffset = reader.ReadInt64();
        }
    }
}
