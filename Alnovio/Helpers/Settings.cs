/*
 * Per-Outlook-profile user settings held as one lazily created instance and persisted as XML in a
 * profile folder under the roaming application data folder. Every property setter writes the whole
 * object to disk when its value changes. BulkUpdateProperties and loading suppress those writes
 * through a shared static flag. The first access to Instance picks the profile folder and then
 * loads the file or creates a default one. Loading falls back to the backup copy and then to
 * defaults.
 */
using Alnovio.DataStructures;
using Constants = Shared.Constants;
using Shared.Dialogs;
using Shared.Extensions;
using Shared.Helpers;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Alnovio.Helpers
{
    public class Settings
    {
        /// <summary>
        /// Stays null until Instance is first read. Reset sets it back to null so the next read
        /// reloads from disk.
        /// </summary>
        private static Settings _instance = null;

        private static string _settingsFileName = "settings.xml";
        private static string _settingsBackupFileName = "settings.xml.bak";
        /// <summary>
        /// Null until SetCurrentProfileFolderName runs. Until then, file paths are bare names
        /// resolved against the current directory.
        /// </summary>
        private static string _settingsFolderPath = null;

        /// <summary>
        /// DTDs are prohibited and no resolver is set, so loading never fetches external entities.
        /// </summary>
        private static readonly XmlReaderSettings _xmlReaderSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

        private string _accessToken = null;
        private string _userEmail;
        private string _firstName;
        private string _lastName;
        private long _usageStorageQuota;
        private long _usageStorageConsumed;
        private Constants.EnumUseAlnovioForLocalFiles _useAlnovioForLocalFiles;
        /// <summary>
        /// XmlSerializer builds instances through the parameterless constructor, so these
        /// initializers also supply the values for elements missing from an older file.
        /// </summary>
        private Constants.EnumInsertLinksIntoEmail _insertLinksIntoEmail = Constants.EnumInsertLinksIntoEmail.Enabled;
        private Constants.EnumAccountTier _accountTierCode;
        private bool _isAppVersionValid = true;
        private string _newAppVersionURL = "";
        private bool _isFirstAttach = true;
        private bool _hadTrial = false;
        private FileShareSecuritySettings _fileShareSecuritySettings = new FileShareSecuritySettings();
        private bool _remindRecipientLoginRequired = true;
        private bool _remindAppDownloadRequired = true;

        /// <summary>
        /// The path is recomputed on each read, so it follows the current _settingsFolderPath.
        /// </summary>
        private static string SettingsFilePath
        {
            get { return GetFullPathForFile(_settingsFileName); }
        }

        private static string SettingsBackupFilePath
        {
            get { return GetFullPathForFile(_settingsBackupFileName); }
        }

        public static string SettingsFolderPath
        {
            get { return _settingsFolderPath; }
        }

        public static string GlobalAppDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), string.Format("Microsoft\\Outlook\\{0}", Constants.ProductInfo.AppName)); }
        }

        public string AccessToken
        {
            get { return _accessToken; }
            // Every setter routes through SetProperty, so each real change writes the file unless
            // a load or bulk update is in progress.
            set { SetProperty(ref _accessToken, value); }
        }

        public string UserEmail
        {
            get { return _userEmail; }
            set { SetProperty(ref _userEmail, value); }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { SetProperty(ref _firstName, value); }
        }

        public string LastName
        {
            get { return _lastName; }
            set { SetProperty(ref _lastName, value); }
        }

        public long UsageStorageQuota
        {
            get { return _usageStorageQuota; }
            set { SetProperty(ref _usageStorageQuota, value); }
        }

        public long UsageStorageConsumed
        {
            get { return _usageStorageConsumed; }
            set { SetProperty(ref _usageStorageConsumed, value); }
        }

        public Constants.EnumUseAlnovioForLocalFiles UseAlnovioForLocalFiles
        {
            get { return _useAlnovioForLocalFiles; }
            set { SetProperty(ref _useAlnovioForLocalFiles, value); }
        }

        public Constants.EnumInsertLinksIntoEmail InsertLinksIntoEmail
        {
            get { return _insertLinksIntoEmail; }
            set { SetProperty(ref _insertLinksIntoEmail, value); }
        }

        public Constants.EnumAccountTier AccountTierCode
        {
            get { return _accountTierCode; }
            set { SetProperty(ref _accountTierCode, value); }
        }

        public bool HadTrial
        {
            get { return _hadTrial; }
            set { SetProperty(ref _hadTrial, value); }
        }

        public bool IsAppVersionValid
        {
            get { return _isAppVersionValid; }
            set { SetProperty(ref _isAppVersionValid, value); }
        }

        public string NewAppVersionURL
        {
            get { return _newAppVersionURL; }
            set { SetProperty(ref _newAppVersionURL, value); }
        }

        public bool IsFirstAttach
        {
            get { return _isFirstAttach; }
            set { SetProperty(ref _isFirstAttach, value); }
        }

        /// <summary>
        /// Logged in here means only that the access token is non-empty. Nothing else is checked.
        /// </summary>
        public bool IsUserLoggedIn()
        {
            return (!string.IsNullOrEmpty(_accessToken));
        }

        public FileShareSecuritySettings ShareSecuritySettings
        {
            get { return _fileShareSecuritySettings; }
            // Replacement goes through FileShareSecuritySettings.Equals, so a new object that
            // differs only in PresetName counts as equal and is neither stored nor saved. Changing
            // a property on the returned object does not save either.
            set { SetProperty(ref _fileShareSecuritySettings, value); }
        }

        public bool RemindRecipientLoginRequired
        {
            get { return _remindRecipientLoginRequired; }
            set { SetProperty(ref _remindRecipientLoginRequired, value); }
        }

        public bool RemindAppDownloadRequired
        {
            get { return _remindAppDownloadRequired; }
            set { SetProperty(ref _remindAppDownloadRequired, value); }
        }

        /// <summary>
        /// The public parameterless constructor is what XmlSerializer requires to create instances.
        /// </summary>
        public Settings()
        {
        }

        /// <summary>
        /// Per-property saves are suppressed while the action runs, then the file is written once.
        /// _isLoading is static, so saves from any instance are skipped during the action. If the
        /// action throws, the flag is cleared and nothing is written.
        /// </summary>
        public void BulkUpdateProperties(Action<Settings> action)
        {
            _isLoading = true;
            try
            {
                action(this);
            }
            finally
            {
                _isLoading = false;
            }
            SaveToFile();
        }

        /// <summary>
        /// A new value is stored and saved when the old value is null, even if the new one is also
        /// null, or when Equals reports a difference. An equal value changes nothing and causes no
        /// write.
        /// </summary>
        private void SetProperty<T>(ref T oldValue, T newValue)
        {
            if (oldValue == null || !oldValue.Equals(newValue))
            {
                oldValue = newValue;
                SaveToFile();
            }
        }

        #region Singleton
        private static object syncInstance = new object();
        /// <summary>
        /// Uses double-checked locking, so only the first caller does the folder setup and the
        /// load.
        /// </summary>
        public static Settings Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncInstance)
                    {
                        if (_instance == null)
                        {
                            // The profile folder is set before the file check so that
                            // SettingsFilePath points inside it.
                            SetCurrentProfileFolderName(OutlookInfo.CurrentProfileFolderName);

                            if (File.Exists(SettingsFilePath))
                            {
                                _instance = LoadFromFile();
                            }
                            else
                            {
                                _instance = new Settings();
                                // A fresh default instance is written right away, so the next
                                // start takes the load path.
                                _instance.SaveToFile();
                            }
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// A null or empty profile name maps to "Default". If creating the directory fails, the
        /// path stays assigned and the error is shown in a dialog instead of being thrown.
        /// </summary>
        public static void SetCurrentProfileFolderName(string profileFolderName)
        {
            if (String.IsNullOrEmpty(profileFolderName))
            {
                profileFolderName = "Default";
            }

            try
            {
                _settingsFolderPath = System.IO.Path.Combine(GlobalAppDataPath, profileFolderName);

                if (!Directory.Exists(_settingsFolderPath))
                {
                    Directory.CreateDirectory(_settingsFolderPath);
                }
            }
            catch (Exception ex)
            {
                SimpleDialog.ShowError(ex.Message, true);
            }
        }

        /// <summary>
        /// Without a folder, the bare file name is returned unchanged.
        /// </summary>
        public static string GetFullPathForFile(string fileName)
        {
            if (_settingsFolderPath != null)
            {
                return Path.Combine(_settingsFolderPath, fileName);
            }
            else
            {
                return fileName;
            }
        }
        #endregion

        #region Serialization
        private static object fileAccessLockObject = new object();

        /// <summary>
        /// This flag is static, so it suppresses saves for every instance, not just the one being
        /// loaded or bulk-updated.
        /// </summary>
        private static bool _isLoading = false;

        /// <summary>
        /// forceSave lets LoadFromFile write defaults while _isLoading is still set.
        /// </summary>
        private void SaveToFile(bool forceSave = false)
        {
            if (_isLoading && !forceSave) return;

            // The lock keeps concurrent saves and loads from interleaving on the two files.
            lock (fileAccessLockObject)
            {
                var serializer = new XmlSerializer(typeof(Settings));

                // The settings are written to the backup first and then copied over the file, so
                // a failed write leaves one whole copy for LoadFromFile to fall back on.
                using (TextWriter textWriter = new StreamWriter(SettingsBackupFilePath))
                {
                    serializer.Serialize(textWriter, this);
                    textWriter.Close();
                }
                File.Copy(SettingsBackupFilePath, SettingsFilePath, true);
            }
        }

        /// <summary>
        /// _isLoading is set before deserializing because the serializer assigns through the
        /// property setters, which would otherwise save on each field. Only
        /// InvalidOperationException, which XmlSerializer throws for malformed content, triggers
        /// the backup fallback. Other exception types from the primary read are not caught here.
        /// </summary>
        private static Settings LoadFromFile()
        {
            _isLoading = true;
            Settings settings = null;

            lock (fileAccessLockObject)
            {
                var serializer = new XmlSerializer(typeof(Settings));

                try
                {
                    using (TextReader textReader = new StreamReader(SettingsFilePath))
                    using (XmlReader xmlReader = XmlReader.Create(textReader, _xmlReaderSettings))
                    {
                        settings = (Settings)serializer.Deserialize(xmlReader);
                    }
                }
                catch (System.InvalidOperationException)
                {
                    try
                    {
                        using (TextReader textReader = new StreamReader(SettingsBackupFilePath))
                        using (XmlReader xmlReader = XmlReader.Create(textReader, _xmlReaderSettings))
                        {
                            settings = (Settings)serializer.Deserialize(xmlReader);
                        }
                    }
                    catch
                    {
                        // Both copies are unreadable, so defaults are used. forceSave is needed
                        // because _isLoading is still true at this point.
                        settings = new Settings();
                        settings.SaveToFile(true);
                    }
                }

                _isLoading = false;
            }

            return settings;
        }

        /// <summary>
        /// Writes a default settings file that keeps only IsFirstAttach from the current instance,
        /// then clears the instance. The field is set directly so no intermediate save happens. The
        /// next Instance read re-resolves the profile folder and loads the file just written.
        /// </summary>
        internal static void Reset()
        {
            var settings = new Settings();

            if (_instance != null)
            {
                settings._isFirstAttach = _instance.IsFirstAttach;
            }

            settings.SaveToFile();
            _instance = null;
        }

        /// <summary>
        /// Uses the profile folder when one is set, otherwise the global application data path, and
        /// passes the add-in's UI dispatcher to Utility.DoSafe.
        /// </summary>
        public static void DoSafe(Action action)
        {
            string folderpath = string.IsNullOrEmpty(_settingsFolderPath) ? GlobalAppDataPath : SettingsFolderPath;
            Utility.DoSafe(action, folderpath, Globals.ThisAddIn.CallUiAction);
        }

        public static void WriteExceptionLogFile(Exception ex)
        {
            // Chooses the log folder the same way as DoSafe.
            string folderpath = string.IsNullOrEmpty(_settingsFolderPath) ? GlobalAppDataPath : SettingsFolderPath;
            Utility.WriteExceptionLogFile(folderpath, ex);
        }
        #endregion
    }
}
