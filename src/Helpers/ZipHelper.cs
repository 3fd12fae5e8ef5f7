/*
 * Gzip-compresses one file into another, returning false instead of throwing when the source is
 * missing or any step fails.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace GoldLimiterShared.Helpers
{
    static class ZipHelper
    {
        internal static Boolean CompressFile(String file, String outFile)
        {
            Stream inStream = null;
            Stream outStream = null;
            GZipStream zipStream = null;

            try
            {
                // Returns before opening anything, so no output file is created for a missing
                // source.
                if (!File.Exists(file))
                {
                    return false;
                }

                // Open the file as a FileStream object.
                inStream = File.Open(file, FileMode.Open, FileAccess.Read);
                // FileMode.Create truncates an existing output file.
                outStream = File.Open(outFile, FileMode.Create, FileAccess.Write);

                // Create the compressed output file.
                using (zipStream = new System.IO.Compression.GZipStream(outStream, CompressionMode.Compress, true))
                {
                    // Copy the source file into 
                    // the compression stream.
                    byte[] buffer = new byte[4096];
                    int numRead;
                    // Copies in 4096-byte chunks until Read returns 0, so a 10000-byte file goes
                    // through as 4096, 4096 and 1808 bytes. The GZipStream was opened with
                    // leaveOpen, so disposing it at the end of using writes its remaining data
                    // without closing outStream, which finally closes.
                    while ((numRead = inStream.Read(buffer, 0, 4096)) > 0)
                    {
                        zipStream.Write(buffer, 0, numRead);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (inStream != null)
                {
                    inStream.Close();
                }
                if (outStream != null)
                {
                    outStream.Close();
                }
                if (zipStream != null)
                {
                    zipStream.Close();
                }
            }
        }
    }
}
