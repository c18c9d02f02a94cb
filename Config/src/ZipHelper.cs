/*
 * Extracts a zip archive into a folder with SharpZipLib's FastZip, giving false instead of
 * throwing when extraction fails.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;

namespace Config
{
    public class ZipHelper
    {
        public static bool UnZip(string zipFile, string dir)
        {
            try
            {
                // A null file filter extracts every entry.
                new FastZip().ExtractZip(zipFile, dir, null);
                return true;
            }
            catch (Exception Err)
            {
                // The message goes to debug output only, so callers learn nothing beyond the false
                // result.
                System.Diagnostics.Debug.Write(Err.Message);
                return false;
            }
        }
    }
}
