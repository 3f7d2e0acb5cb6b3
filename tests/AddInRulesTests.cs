/*
 * Checks add-in rules without Outlook: the ribbon XML and its callbacks, which fields of the share
 * security settings count for equality, how upload data becomes share and update requests, the
 * token encryption round trip, settings saving with a backup file, and the password rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Alnovio.DataStructures;
using Alnovio.Helpers;
using Alnovio.Ribbons;
using Alnovio.ViewModels;
using Shared.Constants;
using Xunit;

namespace Alnovio.Tests
{
    public class AddInRulesTests
    {
        [Theory]
        [InlineData("Microsoft.Outlook.Mail.Compose", "OnNewMailMessageAttachButtonClick")]
        [InlineData("Microsoft.Outlook.Explorer", "OnTrackAttachmentsButtonClick,OnSettingsButtonClick,OnInlineResponseAttachButtonClick")]
        public void RibbonXmlNamesTheButtonCallbacks(string ribbonId, string actions)
        {
            var xml = XDocument.Parse(new RibbonButtons().GetCustomUI(ribbonId));

            // Every attribute whose name starts with on or get is taken as a callback name.
            var callbacks = xml.Descendants().SelectMany(x => x.Attributes()).Where(a => a.Name.LocalName.StartsWith("on") || a.Name.LocalName.StartsWith("get")).Select(a => a.Value).ToList();
            // The onAction values must be exactly the listed names, in document order.
            Assert.Equal(actions.Split(','), xml.Descendants().Select(x => (string)x.Attribute("onAction")).Where(x => x != null));
            // Each callback name must be a public method of RibbonButtons, or GetMethod gives
            // null.
            Assert.All(callbacks, name => Assert.NotNull(typeof(RibbonButtons).GetMethod(name)));
            Assert.Contains("GetAlnovioImage", callbacks);
            // A ribbon id the add-in does not serve gives null XML.
            Assert.Null(new RibbonButtons().GetCustomUI("Microsoft.Outlook.Contact"));
        }

        [Fact]
        public void SecuritySettingsCompareOnlyTheFieldsTheirModeUses()
        {
            Func<Action<FileShareSecuritySettings>, FileShareSecuritySettings> make = change =>
            {
                var settings = new FileShareSecuritySettings();
                change(settings);
                return settings;
            };

            // Defaults: anyone can view, no expiry; the seconds and the date do not count.
            Assert.Equal(new FileShareSecuritySettings(), make(x => { x.DestructSeconds = 5; x.ExpiryDate = DateTime.MinValue; x.PresetName = "Team"; }));
            // Off and Anyone must compare equal.
            Assert.Equal(make(x => x.WhoCanView = EnumWhoCanView.Off), make(x => x.WhoCanView = EnumWhoCanView.Anyone));
            // The WhoCanView checkbox counts even with the default mode.
            Assert.NotEqual(new FileShareSecuritySettings(), make(x => x.WhoCanViewChecked = true));
            // With Passkey set, the checkbox makes no difference to equality.
            Assert.Equal(make(x => x.WhoCanView = EnumWhoCanView.Passkey), make(x => { x.WhoCanView = EnumWhoCanView.Passkey; x.WhoCanViewChecked = true; }));
            // Checking copy protection alone, with the default mode, does not count.
            Assert.Equal(new FileShareSecuritySettings(), make(x => x.CopyProtectionChecked = true));
            // With MacOnly set, the checkbox does count.
            Assert.NotEqual(make(x => x.CopyProtection = EnumCopyProtection.MacOnly), make(x => { x.CopyProtection = EnumCopyProtection.MacOnly; x.CopyProtectionChecked = true; }));
            // DestructSeconds counts only under SelfDestruct and ExpiryDate only under ExpiryDate,
            // though both were ignored under the defaults.
            Assert.NotEqual(make(x => x.Expiry = EnumExpiry.SelfDestruct), make(x => { x.Expiry = EnumExpiry.SelfDestruct; x.DestructSeconds = 5; }));
            Assert.NotEqual(make(x => x.Expiry = EnumExpiry.ExpiryDate), make(x => { x.Expiry = EnumExpiry.ExpiryDate; x.ExpiryDate = DateTime.MinValue; }));
            // Equals(null) must give false rather than throw.
            Assert.False(new FileShareSecuritySettings().Equals(null));
        }

        [Fact]
        public void UploadDataBuildsTheShareAndUpdateRequests()
        {
            var data = new UploadFilesData
            {
                ShareOptions = { "outlook", "public" },
                DestructSeconds = 3600,
                ExpiryDate = "2030-01-01 00:00:00",
                ShareGuid = "share-1",
                RecipientEmails = { new RecipientData { Email = "Bob@Example.com" } },
                Files = new List<UploadedFileViewModel> { new UploadedFileViewModel(@"/tmp/report.pdf") }
            };

            var share = data.ToShareFileRequest();
            Assert.Equal(new[] { "outlook", "public" }, share.ShareOptions);
            // Recipient emails are lower-cased and serialised as a JSON array of objects with an
            // email key.
            Assert.Equal("[{\"email\":\"bob@example.com\"}]", share.RecipientEmails);
            Assert.Equal(3600, share.DestructSeconds);

            var update = data.ToUpdateShareOptionsRequest();
            Assert.Equal("share-1", update.ShareGuid);
            Assert.Equal("2030-01-01 00:00:00", update.ExpiryDate);
            Assert.Equal(data.ShareOptions, update.ShareOptions);
            // FileName is the last part of the path given to the view model.
            Assert.Equal("report.pdf", data.Files.Single().FileName);
        }

        [Fact]
        public void TokenIsStoredEncrypted()
        {
            var stored = Shared.Helpers.CryptographyHelper.Encrypt("token-123");

            Assert.DoesNotContain("token-123", stored);
            Assert.Equal("token-123", Shared.Helpers.CryptographyHelper.Decrypt(stored));
            // Valid Base64 that was never protected fails to decrypt and gives null instead of
            // throwing.
            Assert.Null(Shared.Helpers.CryptographyHelper.Decrypt("bm90IGVuY3J5cHRlZA=="));
        }

        [Fact]
        public void SettingsAreSavedWithABackupAndAfterAFailedBulkUpdate()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // Points Settings at a fresh temp folder through its private static field; finally
            // sets the field back to null and deletes the folder.
            var folderField = typeof(Settings).GetField("_settingsFolderPath", BindingFlags.Static | BindingFlags.NonPublic);
            folderField.SetValue(null, folder);
            try
            {
                // An exception thrown inside BulkUpdateProperties must reach the caller.
                Assert.Throws<InvalidOperationException>(() => new Settings().BulkUpdateProperties(x => { x.UserEmail = "a@example.com"; throw new InvalidOperationException(); }));

                // A later single property set must still save, and the backup file must hold the
                // new value too.
                new Settings().UserEmail = "b@example.com";
                Assert.Contains("b@example.com", File.ReadAllText(Path.Combine(folder, "settings.xml")));
                Assert.Contains("b@example.com", File.ReadAllText(Path.Combine(folder, "settings.xml.bak")));
            }
            finally
            {
                folderField.SetValue(null, null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void PasswordRules()
        {
            // Secret12 passes, the empty text breaks four rules, and an all lower-case text or a
            // seven-character text each breaks exactly one.
            Assert.Empty(PasswordValidationHelper.Validate("Secret12"));
            Assert.Equal(4, PasswordValidationHelper.Validate("").Count);
            Assert.Single(PasswordValidationHelper.Validate("secret12"));
            Assert.Single(PasswordValidationHelper.Validate("Secret1"));
        }
    }
}
