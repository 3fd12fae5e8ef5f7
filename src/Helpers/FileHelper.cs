/*
 * Locations of the files the suite's programs share, all plain names in one folder under the
 * user's application-data folder. The folder is created the first time FileHelper is used, so
 * callers can open files in it at once.
 */
using System;
using System.IO;

namespace GoldLimiterShared.Helpers
{
    public static class FileHelper
    {
        static FileHelper()
        {
            Directory.CreateDirectory(ApplicationUserFolder);
        }

        public static string ApplicationUserFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    typeof(FileHelper).Assembly.GetName().Name);
            }
        }

        /// <summary>
        /// The monitoring engine's domain log
        /// </summary>
        public static string MonitorDomainLocation { get { return InUserFolder("MonitorDomain.dat"); } }

        /// <summary>
        /// The monitoring engine's access log
        /// </summary>
        public static string MonitorAccessLocation { get { return InUserFolder("MonitorAccess.dat"); } }

        public static string MonitorSettingsLocation { get { return InUserFolder("MonitorSettings.dat"); } }

        public static string MonitorExcludedAccessLocation { get { return InUserFolder("MonitorExcludedAccess.dat"); } }

        public static string SitesDatabaseLocation { get { return InUserFolder("SitesDatabase.dat"); } }

        /// <summary>
        /// The XML program settings
        /// </summary>
        public static string OptionsFileLocation_GoldMonitor { get { return InUserFolder("MonitorOptions.xml"); } }

        /// <summary>
        /// While this file exists the engine runs in debug mode
        /// </summary>
        public static string LSPEngineDebugFile { get { return InUserFolder("LSPEngine.debug"); } }

        public static string LSPEngineLogFile { get { return InUserFolder("LSPEngine.log"); } }

        static string InUserFolder(string fileName)
        {
            return Path.Combine(ApplicationUserFolder, fileName);
        }

        /// <summary>
        /// Opens an existing file for reading; throws FileNotFoundException when it is missing
        /// </summary>
        public static FileStream OpenFileToRead(string path)
        {
            return new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        /// <summary>
        /// Creates the file, or empties it when it exists, for writing
        /// </summary>
        public static FileStream OpenFileToWrite(string path)
        {
            return new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
        }
    }
}
