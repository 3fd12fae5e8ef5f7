/*
 * Switches an engine debug mode on or off by creating or deleting a marker file, and sends the
 * engine log by mail. SendLogFiles gzip-compresses the log through ZipHelper, then SendLog opens a
 * MAPI mail window with the archive attached.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace GoldLimiterShared.Helpers
{
    public static class EngineDebugHelper
    {
        /// <summary>
        /// Any exception is caught and reported as false, and an existing marker file is left as it
        /// is.
        /// </summary>
        public static Boolean ActivateDebugMode()
        {
            try
            {
                if (!File.Exists(FileHelper.LSPEngineDebugFile))
                {
                    File.AppendAllText(FileHelper.LSPEngineDebugFile, "debug");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static Boolean DeactivateDebugMode()
        {
            try
            {
                if (File.Exists(FileHelper.LSPEngineDebugFile))
                {
                    File.Delete(FileHelper.LSPEngineDebugFile);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static Boolean SendLog(String logFile)
        {
            MAPIHelper mapiHelper = new MAPIHelper();
            mapiHelper.AddRecipientTo("bugs@vendor.example");
            mapiHelper.AddAttachment(logFile);
            string subject = String.Format("{0} - {1} Logs", Assembly.GetExecutingAssembly().GetName().Name, Assembly.GetExecutingAssembly().GetName().Version.ToString());
            // Any result of 1 or less from SendMailPopup counts as success.
            return (mapiHelper.SendMailPopup(subject, String.Empty) <= 1);
        }

        public static Boolean SendLogFiles(out String logFileName)
        {
            // The out path is set before anything can fail, so callers get it even when false is
            // returned.
            logFileName = Path.Combine(FileHelper.ApplicationUserFolder, "Logs.zip");
            if (!ZipHelper.CompressFile(FileHelper.LSPEngineLogFile, logFileName))
            {
                return false;
            }
            if (!SendLog(logFileName))
            {
                return false;
            }

            return true;
        }
    }
}
