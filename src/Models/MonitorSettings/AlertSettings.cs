/*
 * Holds one alert threshold, which is set to AlertThresholdDefault on construction and stored as a
 * single 4-byte Int32.
 */
using System;
using System.IO;

namespace GoldLimiterShared.Models.MonitorSettings
{
    public class AlertSettings
    {
        // Default Values
        internal const int AlertThresholdDefault = 7200;

        public Int32 AlertThreshold
        {
            get;
            set;
        }

        #region Constructors

        public AlertSettings()
        {
            AlertThreshold = AlertThresholdDefault;
        }
        #endregion

        #region File Operations

        /// <summary>
        /// Load replaces the default with the stored value; if the stream has no value left, the
        /// reader throws EndOfStreamException.
        /// </summary>
        public void Load(System.IO.Stream stream)
        {
            // To load the lengths
            BinaryReader reader = new BinaryReader(stream);

            AlertThreshold = reader.ReadInt32();
        }

        public void Save(System.IO.Stream stream)
        {
            // To save the lengths
            BinaryWriter writer = new BinaryWriter(stream);

            // Writes exactly the 4 bytes that Load reads.
            writer.Write(AlertThreshold);
        }
        #endregion

    }
}
