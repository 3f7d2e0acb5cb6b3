/*
 * Registers and unregisters an Outlook VSTO add-in under both the per-user and machine-wide
 * registry hives, and clears entries Outlook keeps about disabled or crashing add-ins. The
 * RegistryKey overloads do the work, and the parameterless overloads apply them to HKCU and then
 * HKLM. Install always calls Uninstall first, so each hive loses any old plugin key before the new
 * one is written. RemoveFromDisabledItems is meant to run after Install so Outlook does not keep
 * skipping the newly registered add-in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Win32;
using Shared.Helpers;

namespace InstallFinalize
{
	internal class AddinHelper
	{
		private static string RegistryAddinsPath = @"Software\Microsoft\Office\Outlook\Addins";
		private static string OfficePath = @"Software\Microsoft\Office";
		/// <summary>
		/// The placeholder takes each subkey name found under the Office key, e.g. "16.0", which
		/// gives the Resiliency path for that Office version.
		/// </summary>
		private static string OutlookResiliencyPath = @"Software\Microsoft\Office\{0}\Outlook\Resiliency";
		private static string PluginRegistryKeyName = "Alnovio";

		private static List<string> ResiliencySubKeys = new List<string>()
		{
			"DisabledItems", // We need to un-disable the plugin from the list of disabled items
			"CrashingAddinList" //This key will prevent Outlook from loading an add-in if there is 'crash' information associated with it, so we need to remove the info.
		};

		/// <summary>
		/// Deletes the plugin key and everything under it. Passing false means a missing key is not
		/// an error, and a missing Addins key is skipped, so uninstalling twice is harmless. The
		/// success message is logged even when nothing was removed.
		/// </summary>
		internal static void Uninstall(RegistryKey rootKey)
		{
			using (RegistryKey addinsKey = rootKey.OpenSubKey(RegistryAddinsPath, true))
			{
				if (addinsKey != null)
				{
					addinsKey.DeleteSubKeyTree(PluginRegistryKeyName, false);
				}
			}

			InstallLogger.Log("Plugin uninstalled successfully");
		}

		internal static void Uninstall()
		{
			Uninstall(Registry.CurrentUser);
			Uninstall(Registry.LocalMachine);
		}

		internal static void Install()
		{
			Uninstall();
			Install(Registry.CurrentUser);
			Install(Registry.LocalMachine);
		}

		internal static void Install(RegistryKey rootKey)
		{
			var manifest = String.Format(@"file:///{0}/Alnovio.vsto|vstolocal", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

			// CreateSubKey opens the key with write access if it exists and creates it otherwise.
			using (RegistryKey addinsKey = rootKey.CreateSubKey(RegistryAddinsPath))
			{
				// Create subkeys per addin(s)
				if (addinsKey != null)
				{
					using (RegistryKey keyAddin = addinsKey.CreateSubKey(PluginRegistryKeyName))
					{
						if (keyAddin != null)
						{
							keyAddin.SetValue("Description", Shared.Constants.ProductInfo.AppDescription);
							keyAddin.SetValue("FriendlyName", Shared.Constants.ProductInfo.FriendlyName);
							keyAddin.SetValue("Manifest", manifest);
							// The same manifest string is stored under all three manifest value
							// names.
							keyAddin.SetValue("ManifestLocation", manifest);
							keyAddin.SetValue("ManifestName", manifest);
							keyAddin.SetValue("LoadBehavior", 3);
						}
					}
				}
			}

			InstallLogger.Log("Plugin installed successfully");
		}

		/// <summary>
		/// Exceptions from either hive are logged and swallowed, so a failure here never aborts the
		/// install. A failure in HKCU skips HKLM.
		/// </summary>
		internal static void RemoveFromDisabledItems()
		{
			try
			{
				RemoveFromDisabledItems(Registry.CurrentUser);
				RemoveFromDisabledItems(Registry.LocalMachine);
			}
			catch (Exception ex)
			{
				InstallLogger.Log(ex);
			}
		}

		internal static void RemoveFromDisabledItems(RegistryKey rootKey)
		{
			using (RegistryKey officeKey = rootKey.OpenSubKey(OfficePath, true))
			{
				if (officeKey != null)
				{
					//Loop through all installed Outlook versions
					foreach (var outlookKey in officeKey.GetSubKeyNames())
					{
						// Opened read-only because only its subkeys are changed, and those are
						// opened writable below.
						using (RegistryKey keyResiliency = rootKey.OpenSubKey(String.Format(OutlookResiliencyPath, outlookKey)))
						{
							if (keyResiliency == null)
							{
								continue;
							}

							//Perform removal on all the response values we are interested in
							foreach (var subKeyName in ResiliencySubKeys)
							{
								using (RegistryKey keyList = keyResiliency.OpenSubKey(subKeyName, true))
								{
									if (keyList == null)
									{
										continue;
									}

									foreach (var valueName in keyList.GetValueNames())
									{
										try
										{
											// A value that is not binary throws on this cast and
											// is skipped by the catch below. A failed delete is
											// skipped the same way.
											byte[] bytes = (byte[]) keyList.GetValue(valueName);
											if (bytes != null)
											{
												// Entries are decoded as UTF-16 text and matched
												// case-insensitively against the plugin name, so any
												// entry that mentions it is removed, not only an
												// exact match.
												var itemText = Encoding.Unicode.GetString(bytes);
												if (itemText.ToLower().Contains("alnovio"))
												{
													keyList.DeleteValue(valueName);
													InstallLogger.Log("Removed from Disabled Add-ins list.");
												}
											}
										}
										catch
										{
											continue;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
