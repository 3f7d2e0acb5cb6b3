using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Shared.Extensions;

namespace Shared.Helpers
{
    public static class Utility
    {
        private const string KeyChars = "abcdefghijklmnopqrstuvwxyz0123456789";
        private const string ExceptionLogFileName = "exceptions.log";

        /// <summary>
        /// A random key of lower-case letters and digits, for example "ab12cd34" for 8.
        /// </summary>
        public static string GenerateKey(int length)
        {
            var bytes = new byte[length];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }

            var chars = new char[length];
            for (var i = 0; i < length; i++)
            {
                chars[i] = KeyChars[bytes[i] % KeyChars.Length];
            }

            return new string(chars);
        }

        /// <summary>
        /// Gives null for a text that is not a version, such as null or "beta".
        /// </summary>
        public static Version SafeGetVersion(string version)
        {
            Version result;
            return Version.TryParse(version, out result) ? result : null;
        }

        /// <summary>
        /// Runs the action on a background thread after the given number of seconds.
        /// </summary>
        public static void DoWithDelay(int seconds, Action action)
        {
            Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(t => action());
        }

        /// <summary>
        /// Runs the action; an exception is written to the log in folderPath and its message shown
        /// through callUiAction on the UI thread, without waiting for it.
        /// </summary>
        public static void DoSafe(Action action, string folderPath, Action<Action, bool> callUiAction)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                WriteExceptionLogFile(folderPath, ex);
                callUiAction(() => Dialogs.SimpleDialog.ShowError(ex.Message, true), false);
            }
        }

        public static void WriteExceptionLogFile(string folderPath, Exception ex)
        {
            try
            {
                Directory.CreateDirectory(folderPath);
                File.AppendAllText(Path.Combine(folderPath, ExceptionLogFileName), "{0:yyyy-MM-dd HH:mm:ss} {1}{2}".Apply(DateTime.Now, ex, Environment.NewLine));
            }
            catch
            {
            }
        }
    }
}
