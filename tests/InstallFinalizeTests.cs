/*
 * Checks the installer end to end under Mono, running it in a child process with HOME and TMPDIR
 * set to a fresh folder. Mono keeps the current user's registry there as values.xml files, one
 * folder per key. KeyFolder maps a key path to its folder, WriteBinaryValues seeds a key before a
 * run, and ReadValues inspects keys afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Shared.Extensions;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Alnovio.Tests
{
    /// <summary>
    /// Runs the installer as its own process (it ends with Environment.Exit) with a home and temp
    /// folder of its own; Mono keeps the current user's registry as files under the home folder.
    /// </summary>
    public class InstallFinalizeTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own home folder.
        /// </summary>
        private readonly string _home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "alnovio-install-" + Guid.NewGuid().ToString("N"))).FullName;

        private string KeyFolder(string keyPath)
        {
            // Lowercases the key path and turns backslashes into folder separators, for example
            // A\B becomes <home>/.mono/registry/CurrentUser/a/b.
            return Path.Combine(_home, ".mono", "registry", "CurrentUser", keyPath.ToLowerInvariant().Replace('\\', Path.DirectorySeparatorChar));
        }

        private XElement ReadValues(string keyPath)
        {
            var file = Path.Combine(KeyFolder(keyPath), "values.xml");
            // Returns null when the key has no values file; callers dereference the result, so a
            // missing key fails the test with an exception.
            return File.Exists(file) ? XElement.Load(file) : null;
        }

        private void WriteBinaryValues(string keyPath, params string[] entries)
        {
            var values = new XElement("values");
            for (var i = 0; i < entries.Length; i++)
            {
                // Each entry is stored as UTF-16 bytes in base64 under the names entry0, entry1
                // and so on, and saving replaces any values file the key already had.
                values.Add(new XElement("value", new XAttribute("name", "entry" + i), new XAttribute("type", "bytearray"),
                    Convert.ToBase64String(Encoding.Unicode.GetBytes(entries[i]))));
            }

            Directory.CreateDirectory(KeyFolder(keyPath));
            values.Save(Path.Combine(KeyFolder(keyPath), "values.xml"));
        }

        private void RunInstaller(string arguments)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallFinalize.exe");
            var start = new ProcessStartInfo("mono", "\"{0}\" {1}".Apply(exe, arguments)) { UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = _home;
            start.EnvironmentVariables["TMPDIR"] = _home;
            using (var process = Process.Start(start))
            {
                // Fails if the installer runs longer than 60 seconds or exits with a nonzero code.
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void InstallRegistersAddinAndCleansResiliencyThenUninstallRemovesIt()
        {
            const string addinKey = @"Software\Microsoft\Office\Outlook\Addins\Alnovio";
            const string disabledKey = @"Software\Microsoft\Office\16.0\Outlook\Resiliency\DisabledItems";
            // Seeds two disabled entries, one naming the add-in's .vsto file and one naming
            // another; after install only the entry containing Other.vsto may remain.
            WriteBinaryValues(disabledKey, @"C:\Program Files\Alnovio\ALNOVIO.vsto", @"C:\Other\Other.vsto");

            RunInstaller("/install");

            var values = ReadValues(addinKey);
            // First throws if the named value is missing, and values is null if the key folder was
            // never written.
            Func<string, string> value = name => values.Elements("value").First(v => (string)v.Attribute("name") == name).Value;
            Assert.Equal("3", value("LoadBehavior"));
            Assert.Equal("file:///{0}/Alnovio.vsto|vstolocal".Apply(Path.GetDirectoryName(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallFinalize.exe"))), value("Manifest"));

            var disabled = ReadValues(disabledKey);
            Assert.Single(disabled.Elements("value"));
            Assert.Contains("Other.vsto", Encoding.Unicode.GetString(Convert.FromBase64String(disabled.Element("value").Value)));
            Assert.Contains("Plugin installed successfully", File.ReadAllText(Path.Combine(_home, "AlnovioInstall.log")));

            RunInstaller("/uninstall");

            Assert.False(Directory.Exists(KeyFolder(addinKey)));
        }
    }
}
