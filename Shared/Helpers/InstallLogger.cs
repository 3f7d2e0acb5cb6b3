/*
 * Appends timestamped lines to a product-named log file in the temp folder; an exception is logged
 * by its full ToString text.
 */
using System;
using System.IO;
using Shared.Extensions;

namespace Shared.Helpers
{
    /// <summary>
    /// Appends the installer's steps to a log in the user's temp folder.
    /// </summary>
    public static class InstallLogger
    {
        public static string LogFilePath
        {
            get { return Path.Combine(Path.GetTempPath(), "{0}Install.log".Apply(Constants.ProductInfo.AppName)); }
        }

        public static void Log(string message)
        {
            try
            {
                // A null or empty message writes only a line break, with no timestamp; any failure
                // to write is swallowed, so this method does not throw.
                File.AppendAllText(LogFilePath, string.IsNullOrEmpty(message) ? Environment.NewLine : "{0:yyyy-MM-dd HH:mm:ss} {1}{2}".Apply(DateTime.Now, message, Environment.NewLine));
            }
            catch
            {
            }
        }

        public static void Log(Exception ex)
        {
            Log(ex.ToString());
        }
    }
}
