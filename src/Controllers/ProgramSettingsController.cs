/*
 * Keeps the program settings as a ProgramSettings object stored as XML at
 * FileHelper.OptionsFileLocation_GoldMonitor. The constructor calls Load, so Options is filled
 * before the object is used, and Instance creates one shared controller the first time it is read.
 * Load and Save both catch every exception and do nothing with it. A missing or unreadable file
 * leaves the current or default settings in place, and a failed save gives no sign to the caller.
 */
using System.IO;
using System.Xml.Serialization;
using GoldLimiterShared.Helpers;
using GoldLimiterShared.Models.MonitorSettings;

namespace GoldLimiterShared.Controllers
{
    public class ProgramSettingsController
    {
        /// <summary>
        /// Created on first access through Instance. The constructor is public, so other instances
        /// can exist, and each one loads its own copy from the file.
        /// </summary>
        static ProgramSettingsController m_instance;

        public static ProgramSettingsController Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new ProgramSettingsController();
                }

                return m_instance;
            }
        }

        public ProgramSettingsController()
        {
            Load();
        }

        private ProgramSettings m_options;

        public ProgramSettings Options
        {
            get { return m_options;}
        }

        void SetDefault()
        {
            m_options = new ProgramSettings();
        }

        public void Save()
        {
            var serializer = new XmlSerializer(typeof (ProgramSettings));
            FileStream fileStream = null;
            try
            {
                // FileMode.Create empties an existing file before writing. If serialization throws
                // partway through, the file may be left holding only part of the XML.
                fileStream = new FileStream(FileHelper.OptionsFileLocation_GoldMonitor, FileMode.Create, FileAccess.Write);
                serializer.Serialize(fileStream, m_options);
            }
            catch (System.Exception)
            {

            }
            finally
            {
                if (fileStream != null)
                {
                    // The stream is closed whether serialization succeeded or failed.
                    fileStream.Close();
                }
            }
        }

        public void Load()
        {
            var serializer = new XmlSerializer(typeof(ProgramSettings));
            FileStream fileStream = null;
            try
            {
                // FileMode.Open throws when the file is missing. The exception is caught, so
                // m_options is not changed by this attempt.
                fileStream = new FileStream(FileHelper.OptionsFileLocation_GoldMonitor, FileMode.Open, FileAccess.Read);
                // If this line fails after an earlier successful load, m_options keeps the
                // settings from that earlier load. It is only null, and then replaced by defaults,
                // when no load has ever succeeded.
                m_options = (ProgramSettings) serializer.Deserialize(fileStream);
            }
            catch (System.Exception)
            {

            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            //No settings were found. So we set the default
            if (m_options == null)
            {
                SetDefault();
            }

        }
    }
}
