/*
 * Builds paths under an "AlnovioTemp" folder inside the user's temp directory. GetTempFolder
 * creates a folder whenever it is missing, so every path these methods return points into a folder
 * that exists.
 */
using System;
using System.IO;

namespace Alnovio.Helpers
{
    public static class FileUtilities
    {
        /// <summary>
        /// GetDirectoryName strips the trailing separator from the temp path before "AlnovioTemp" is
        /// appended.
        /// </summary>
        public static string ApplicationTempFolder = Path.Combine(Path.GetDirectoryName(Path.GetTempPath()), "AlnovioTemp");

        /// <summary>
        /// A null folderName gives the root temp folder; otherwise the named subfolder is returned.
        /// </summary>
        public static string GetTempFolder(string folderName = null)
        {
            string folderPath = folderName == null ? ApplicationTempFolder : Path.Combine(ApplicationTempFolder, folderName);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            return folderPath;
        }

        /// <summary>
        /// For example, a prefix of "doc" gives "doc-" followed by a new GUID. With no prefix, the
        /// file name is just the GUID. The file itself is not created.
        /// </summary>
        public static string GetTempFileName(string folderName = null, string fileNamePrefix = null)
        {
            return Path.Combine(GetTempFolder(folderName), (string.IsNullOrEmpty(fileNamePrefix) ? "" : fileNamePrefix + "-") + Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Deletes only the files directly inside the folder and leaves its subfolders alone. Any
        /// exception stops the deletion and is swallowed, so the method returns without an error.
        /// </summary>
        public static void CleanTempFolder(string folderName = null)
        {
            string folderPath = GetTempFolder(folderName);

            try
            {
                if (Directory.Exists(folderPath))
                {
                    string[] files = Directory.GetFiles(folderPath);

                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                }
                else
                {
                    Directory.CreateDirectory(folderPath);
                }
            }
            catch
            {

            }
        }
    }
}
