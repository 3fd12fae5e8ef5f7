/*
 * The first record of the monitor settings file: timestamp, computer name, the encoded admin
 * password (empty while no admin is registered), the secret question and answer, and the hourly
 * billing rate that reports price time with. Strings go through DatabaseHelper with fixed
 * lengths, and Load reads the fields in the order Save writes them.
 */
using System.IO;
using GoldLimiterShared.Controllers;
using GoldLimiterShared.Helpers;

namespace GoldLimiterShared.Models.MonitorSettings
{
    public class MonitorSettingsHeader
    {
        const int ComputerNameLength = 64;
        const int PasswordLength = 40;
        const int SecretAnswerLength = 30;

        public MonitorSettingsHeader()
        {
            ComputerName = string.Empty;
            Password = string.Empty;
            SecretAnswer = string.Empty;
        }

        public long Timestamp { get; set; }

        public string ComputerName { get; set; }

        public string Password { get; set; }

        public SecretQuestion SecretQuestion { get; set; }

        public string SecretAnswer { get; set; }

        public float HourlyBillingRate { get; set; }

        public void Load(Stream stream)
        {
            var reader = new BinaryReader(stream);
            Timestamp = reader.ReadInt64();
            ComputerName = DatabaseHelper.ReadString(stream, ComputerNameLength);
            Password = DatabaseHelper.ReadString(stream, PasswordLength);
            SecretQuestion = (SecretQuestion)reader.ReadInt32();
            SecretAnswer = DatabaseHelper.ReadString(stream, SecretAnswerLength);
            HourlyBillingRate = reader.ReadSingle();
        }

        public void Save(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Timestamp);
            DatabaseHelper.SaveString(stream, ComputerName, ComputerNameLength);
            DatabaseHelper.SaveString(stream, Password, PasswordLength);
            writer.Write((int)SecretQuestion);
            DatabaseHelper.SaveString(stream, SecretAnswer, SecretAnswerLength);
            writer.Write(HourlyBillingRate);
        }
    }
}
