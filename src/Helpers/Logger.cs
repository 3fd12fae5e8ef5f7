using System;
using System.IO;

namespace GoldLimiterShared.Helpers
{
    /// <summary>
    /// Appends exceptions to a log file in the application folder
    /// </summary>
    public static class Logger
    {
        const string LogFileName = "Errors.log";

        public static void LogException(Exception exception)
        {
            try
            {
                File.AppendAllText(Path.Combine(FileHelper.ApplicationUserFolder, LogFileName),
                    string.Format("{0:u} {1}{2}", DateTime.Now, exception, Environment.NewLine));
            }
            catch
            {
                // Logging must never break the caller
            }
        }
    }
}
