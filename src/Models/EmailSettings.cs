/*
 * Holds the SMTP settings used to send mail and stores them as a fixed-layout record. Strings go
 * through DatabaseHelper with the length caps declared here, while the port and the two flags are
 * written as Int16. Load reads the fields in exactly the order Save writes them. New instances
 * start from SetDefault.
 */
using System;
using System.IO;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models
{
    public class EmailSettings
    {
        /// <summary>
        /// Caps passed to DatabaseHelper for each string field. Changing one changes the record
        /// layout, so files written with the old value would no longer line up.
        /// </summary>
        public const int EmailLength = 100;
        public const int ServerNameLength = 40;
        public const int UsernameLength = 40;
        public const int PasswordLength = 40;

        public String Email
        {
            get;
            set;
        }

        public String Email2
        {
            get;
            set;
        }

        public String SmtpServer
        {
            get;
            set;
        }

        public Int16 SmtpServerPort
        {
            get;
            set;
        }

        public Boolean SmtpRequiresAuthentication
        {
            get;
            set;
        }

        public String Username
        {
            get;
            set;
        }

        public String Password
        {
            get;
            set;
        }

        public Boolean UsesSsl
        {
            get;
            set;
        }

        /// <summary>
        /// Copies all eight properties onto an existing object rather than creating a new one.
        /// Strings are shared by reference, and String is immutable.
        /// </summary>
        public void CopyTo(EmailSettings newMailSettings)
        {
            newMailSettings.Email = Email;
            newMailSettings.Email2 = Email2;
            newMailSettings.SmtpRequiresAuthentication = SmtpRequiresAuthentication;
            newMailSettings.SmtpServer = SmtpServer;
            newMailSettings.SmtpServerPort = SmtpServerPort;
            newMailSettings.Username = Username;
            newMailSettings.Password = Password;
            newMailSettings.UsesSsl = UsesSsl;
        }

        public void SetDefault()
        {
            // 25 is the standard SMTP port. The strings start empty rather than null.
            SmtpServerPort = 25;

            SmtpRequiresAuthentication = false;
            UsesSsl = false;

            Email = String.Empty;
            Email2 = String.Empty;
            SmtpServer = String.Empty;
            Username = String.Empty;
            Password = String.Empty;
        }

        public EmailSettings()
        {
            SetDefault();
        }
        public void Save(System.IO.Stream stream)
        {
            // To save the lengths
            BinaryWriter writer = new BinaryWriter(stream);

            // Write the header
            DatabaseHelper.SaveString(stream, Email, EmailLength);
            DatabaseHelper.SaveString(stream, Email2, EmailLength);
            DatabaseHelper.SaveString(stream, SmtpServer, ServerNameLength);
            writer.Write(SmtpServerPort);
            // Flags are stored as Int16 1 or 0. Load treats only 1 as true, so any other stored
            // value reads as false.
            writer.Write((Int16)(SmtpRequiresAuthentication ? 1 : 0));
            DatabaseHelper.SaveString(stream, Username, UsernameLength);
            DatabaseHelper.SaveString(stream, Password, PasswordLength);
            writer.Write((Int16)(UsesSsl ? 1 : 0));
        }

        public void Load(System.IO.Stream stream)
        {
            // To load the lengths
            BinaryReader reader = new BinaryReader(stream);

            // Read the header
            Email = DatabaseHelper.ReadString(stream, EmailLength);
            Email2 = DatabaseHelper.ReadString(stream, EmailLength);
            SmtpServer = DatabaseHelper.ReadString(stream, ServerNameLength);
            // The read order must stay Email, Email2, server, port, authentication flag, username,
            // password, SSL flag, matching Save.
            SmtpServerPort = reader.ReadInt16();
            SmtpRequiresAuthentication = reader.ReadInt16() == 1;
            Username = DatabaseHelper.ReadString(stream, UsernameLength);
            Password = DatabaseHelper.ReadString(stream, PasswordLength);
            UsesSsl = reader.ReadInt16() == 1;
        }
    }
}
